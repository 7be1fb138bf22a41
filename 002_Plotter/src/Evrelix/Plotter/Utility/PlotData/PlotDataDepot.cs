/*
 * Holds one XyDataSeries per channel, keyed by channel Guid, and answers time-based and
 * range-based queries against those series. Channels must be registered with AddNewChannel or
 * AddNewChannels before Update, because Update only walks keys that already exist and appends each
 * batch to the matching series. GetValueByTime and GetMiddleValue build on GetIndexByTime, and the
 * Y statistics go through GetDataSeries, which returns an empty series for unknown channels. Clear
 * drops every channel, after which ChannelInitialized is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evrelix.Plotter.Extensions;
using Plotter.Model;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.Events;

namespace Evrelix.Plotter.Utility.PlotData
{
    public sealed class PlotDataDepot
    {
        // this is how singletons are done, it's thread safe
        private static readonly Lazy<PlotDataDepot> _instance = new(() => new PlotDataDepot());
        public static PlotDataDepot Instance => _instance.Value;

        /// <summary>
        /// Maps each registered channel Guid to its series; only AddNewChannel adds entries and
        /// only Clear removes them.
        /// </summary>
        private Dictionary<Guid, XyDataSeries<double, double>> _plotData;
        public PlotDataDepot() 
        {
            _plotData = new Dictionary<Guid, XyDataSeries<double, double>>();
        }

        public bool ChannelInitialized => _plotData.Count > 0;
        /// <summary>
        /// Largest XMax across all channels; it starts at 0, so with no channels, or with every
        /// series ending below zero, it returns 0.
        /// </summary>
        public double XMax
        {
            get
            {
                var val = 0.0;
                foreach (var chan in _plotData)
                {
                    if (chan.Value.XMax > val) { val = chan.Value.XMax; }
                }
                return val;
            }
        }

        public Guid[] ChannelGuids => _plotData.Keys.ToArray();

        /// <summary>
        /// channelIds must not be empty, because First() throws on an empty sequence; the first id
        /// seeds the maximum and is compared again inside the loop.
        /// </summary>
        public double GetYMax(IEnumerable<Guid> channelIds)
        {
            var val = GetYMax(channelIds.First());
            foreach (var guid in channelIds)
            {
                var newVal = GetYMax(guid);
                if (val < newVal) { val = newVal; }
            }
            return val;
        }

        /// <summary>
        /// Each array element is one batch mapping channel Guid to (x, y) samples, and every batch
        /// needs a key for every registered channel or the indexer throws. Negative-x samples are
        /// dropped and the rest are concatenated per channel in array order, e.g. batches
        /// [(-1,5),(0,6)] and [(1,7)] append x = [0, 1] and y = [6, 7]. Guids that were never
        /// registered are ignored.
        /// </summary>
        public void Update(Dictionary<Guid, List<(double x, double y)>>[] data)
        {
            foreach (var guid in ChannelGuids)
            {
                var xBuffer = new List<double>();
                var yBuffer = new List<double>();
                for (int i = 0; i < data.Length; ++i)
                {
                    foreach(var pair in data[i][guid])
                    {
                        var x = pair.x;
                        var y = pair.y;
                        if (x < 0) { continue; }
                        xBuffer.Add(x);
                        yBuffer.Add(y);
                    }
                }
                
                Append(guid, xBuffer, yBuffer);
            }
        }

        /// <summary>
        /// An unknown channel gets a new empty series that is not stored, so anything written to it
        /// never reaches the depot.
        /// </summary>
        public XyDataSeries<double, double> GetDataSeries(Guid guid)
        {
            return _plotData.GetValueOrDefault(guid) ?? new XyDataSeries<double, double>();
        }

        public void AddNewChannels(IList<IPlotterChannel> channels, int cachedDataLength = 0)
        {
            foreach (IPlotterChannel channel in channels)
            {
                AddNewChannel(channel, cachedDataLength);
            }
        }

        /// <summary>
        /// An existing Guid is left as it is, so re-adding a channel keeps its data and its first
        /// capacity. A positive cachedDataLength caps the series as a FIFO of SampleRate ×
        /// cachedDataLength points, e.g. 1000 × 10 = 10000, with the rate truncated to int first;
        /// zero or below means no cap.
        /// </summary>
        public void AddNewChannel(IPlotterChannel channel, int cachedDataLength = 0)
        {
            if (!_plotData.ContainsKey(channel.Guid))
            {
                _plotData.Add(channel.Guid, new XyDataSeries<double, double> { SeriesName = channel.Name, FifoCapacity = cachedDataLength <= 0 ? null : (int)channel.SampleRate * cachedDataLength });
            }
        }

        public void Clear()
        {
            _plotData.Clear();
        }

        /// <summary>
        /// Returns NaN instead of throwing when the channel is unknown or has no samples yet.
        /// </summary>
        public double GetLastValue(Guid chanId)
        {
            if (_plotData.ContainsKey(chanId) && _plotData[chanId].YValues.Count > 0)
            {
                return _plotData[chanId].YValues.Last();
            }
            return double.NaN;
        }

        /// <summary>
        /// Times more than 1e-6 outside the series' X range return null, so an out-of-range time
        /// never snaps to an end sample; the found index is also checked against the Y count.
        /// </summary>
        public int? GetIndexByTime(Guid chanId, double time_s)
        {
            if (_plotData.TryGetValue(chanId, out var series) && series.YValues.Count > 0)
            {
                if (time_s < series.XMin - Math.Pow(10, -6) || time_s > series.XMax + Math.Pow(10, -6))
                {
                    return null;
                }
                var index = series.XValues.FindIndexOfClosestValue(time_s);
                if (index < 0 || index >= series.YValues.Count)
                {
                    return null;
                }
                return index;
            }
            return null;
        }

        /// <summary>
        /// Null means the channel is unknown, is empty, or has no sample at that time.
        /// </summary>
        public double? GetValueByTime(Guid chanId, double time_s)
        {
            var index = GetIndexByTime(chanId, time_s);
            if (index is not null)
            {
                return _plotData[chanId].YValues[index.Value];
            }
            return null;
        }

        public List<double> GetValueRangeByTime(Guid chanId, double time1_s, double time2_s)
        {
            if (_plotData.ContainsKey(chanId) && _plotData[chanId].YValues.Count > 0)
            {
                var index1 = _plotData[chanId].XValues.FindIndexOfClosestValue(time1_s);
                var index2 = _plotData[chanId].XValues.FindIndexOfClosestValue(time2_s);
                return _plotData[chanId].YValues.GetRange(index1, index2);
            }
            return Enumerable.Empty<double>().ToList();
        }

        // gets the value closest to half of the x axis range
        public double GetMiddleValue(Guid chanId)
        {
            // Halves the XMax taken over all channels, not this channel's own range, and falls
            // back to 0 when that time has no sample here.
            return GetValueByTime(chanId, XMax / 2).GetValueOrDefault(0);
        }

        public double GetYMax(Guid chanId)
        {
            return GetDataSeries(chanId).YMax;
        }

        public double GetYMin(Guid chanId)
        {
            return GetDataSeries(chanId).YMin;
        }

        // gets the y value closest to half of the y range
        public double GetMiddleYValue(Guid chanId)
        {
            // Midpoint of the Y range, e.g. YMax 10 and YMin 2 give 10 - (10 - 2) / 2 = 6.
            return GetYMax(chanId) - (GetYMax(chanId) - GetYMin(chanId)) / 2;
        }

        /// <summary>
        /// chanId must be registered or the indexer throws; Update only passes Guids taken from
        /// ChannelGuids.
        /// </summary>
        private void Append(Guid chanId, List<double> xBuffer, List<double> yBuffer)
        {
            _plotData[chanId].Append(xBuffer, yBuffer);
        }
    }
}
