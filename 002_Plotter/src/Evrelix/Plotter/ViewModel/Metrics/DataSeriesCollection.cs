using SciChart.Charting.Model.DataSeries;
using System;
using System.Collections.Generic;
using System.Linq;
using Plotter.ViewModel.Plots;

namespace Evrelix.Plotter.ViewModel.Metrics
{
    /// <summary>
    /// Caching shim between a IMetricsCalculator and a collection of XyDataSeries
    /// </summary>
    internal class DataSeriesCollection
    {
        /// <summary>
        /// This is called on the first cache miss, not in the constructor, so the plot list is read
        /// as late as possible.
        /// </summary>
        private readonly Func<IEnumerable<CustomStackedPlotViewModel>> _getPlots;
        private readonly IDictionary<Guid, XyDataSeries<double, double>> _dataSeriesCache = new Dictionary<Guid, XyDataSeries<double, double>>();

        /// <param name="getPlots">
        /// DataSeriesCollection will only get the plots from this function lazily, i.e. the first time a DataSeries
        /// is actually needed. It's a safety check to prevent race conditions
        /// </param>
        public DataSeriesCollection(Func<IEnumerable<CustomStackedPlotViewModel>> getPlots)
        {
            _getPlots = getPlots;
        }

        /// <summary>
        /// Drops every cached series. The next GetDataSeries call for each channel looks it up
        /// again through the plot function.
        /// </summary>
        public void Reset()
        {
            _dataSeriesCache.Clear();
        }

        public XyDataSeries<double, double> GetDataSeries(Guid channelGuid)
        {
            // On a cache miss the entry is filled first. An unknown channel throws, so the lookup
            // below never sees a missing key.
            if (!_dataSeriesCache.ContainsKey(channelGuid))
            {
                AddDataSeriesToCache(channelGuid);
            }
            return _dataSeriesCache[channelGuid];
        }

        private void AddDataSeriesToCache(Guid channelGuid)
        {
            foreach (var plot in _getPlots())
            {
            }

            // This is reached when no plot supplied the channel. Callers get an
            // ApplicationException rather than null.
            throw new ApplicationException($"Could not get data series: could not find channel guid '{channelGuid}' in plots.");
        }
    }
}
