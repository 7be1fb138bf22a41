/*
 * Feeds per-channel (time, value) samples from frames into chart data series held by a
 * PlotDataDepot, and trims those series to a window of concatenated frames. Appending gathers each
 * channel's samples in reusable x/y buffers and writes them to the series in chunks. Prepending
 * takes every existing sample out, appends the new frames, then appends the old samples back, so
 * samples stay in time order. Trimming and clearing act directly on each channel's series.
 */
using SciChart.Charting.Model.DataSeries;
using Evrelix.Plotter.Utility.PlotData;
using Frame = System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<(double time, double val)>>;

namespace Evrelix.Plotter.Utility.Data;

internal class PlotDataManager
{
    /// <summary>
    /// A channel's buffer is written to its series once it holds 100 samples or at the last frame;
    /// e.g. with 40 samples per frame it is written after the third frame, with 120.
    /// </summary>
    private const int MIN_SAMPLES_PER_REDRAW = 100;

    private readonly PlotDataDepot _dataDepot;
    private readonly FrameTimeToIndexConverter _frameTimeToIndexConverter;
    /// <summary>
    /// One reusable x/y list pair per channel known to the depot at construction; frame entries for
    /// other channels are never plotted.
    /// </summary>
    private readonly IReadOnlyDictionary<Guid, (List<double> xValues, List<double> yValues)> _buffers;

    public PlotDataManager(PlotDataDepot dataDepot, FrameTimeToIndexConverter frameTimeToIndexConverter)
    {
        _dataDepot = dataDepot;
        _frameTimeToIndexConverter = frameTimeToIndexConverter;
        var buffers = new Dictionary<Guid, (List<double> xValues, List<double> yValues)>();
        foreach (var channelGuid in _dataDepot.ChannelGuids)
        {
            buffers.Add(channelGuid, (new List<double>(), new List<double>()));
        }
        _buffers = buffers;
    }

    /// <summary>
    /// Keeps samples with times in [start time of startFrameIndex, start time of endFrameIndex + 1)
    /// and removes the rest from each series, relying on X values being in ascending order. E.g.
    /// with 0.135 s frames and startFrameIndex 10, the start time is 1.35, and X values [1.2, 1.3,
    /// 1.4] lose their first two samples.
    /// </summary>
    public void UnloadFramesOutsideOfRange(int startFrameIndex, int endFrameIndex)
    {
        var startTime = _frameTimeToIndexConverter.GetFrameStartTime(startFrameIndex);
        var endTime = _frameTimeToIndexConverter.GetFrameStartTime(endFrameIndex + 1);
        foreach(var channelGuid in _dataDepot.ChannelGuids)
        {
            var series = _dataDepot.GetDataSeries(channelGuid);
            if(series.Count == 0)
                continue;

            for(int i = 0; i <= series.Count; i++)
            {
                // When i reaches Count, every sample is older than the start time, so all of them
                // are removed.
                if(i == series.Count || startTime <= series.XValues[i])
                {
                    if(i == 0)
                        break;

                    series.RemoveRange(0, i);
                    break;
                }
            }

            if(series.Count == 0)
                continue;

            // Nothing needs trimming when the newest sample is already before the end time.
            if(series.XValues[series.Count - 1] < endTime)
                continue;

            // Finds the last sample before the end time; all samples after it, or all samples if
            // none lies before the end time, are removed.
            for(int i = series.Count - 1; i >= -1; i--)
            {
                if(i >= 0 && endTime <= series.XValues[i])
                    continue;

                var frontOverlapCount = series.Count - i - 1;
                if(frontOverlapCount <= 0)
                    break;

                series.RemoveRange(i + 1, frontOverlapCount);
                break;
            }
        }
    }

    public void ClearData()
    {
        foreach(var chanelGuid in _dataDepot.ChannelGuids)
        {
            var series = _dataDepot.GetDataSeries(chanelGuid);
            series.Clear(false);
        }
    }

    /// <summary>
    /// The series only take appended data, so the new front frames go in first and the old samples
    /// are appended after them.
    /// </summary>
    public void PrependFrames(IReadOnlyList<Frame> frames)
    {
        var oldData = MovePlotDataOutOfDataSeries();
        AppendFrames(frames);
        AppendFrames(oldData);
    }

    public void AppendFrames(IReadOnlyList<Frame> frames)
    {
        for(int frameIndex = 0; frameIndex < frames.Count; frameIndex++)
        {
            var frame = frames[frameIndex];
            foreach (var (guid, plotDataPairs) in frame)
            {
                // Only channels that have an entry in the plot data buffer are plotted.
                if (_buffers.ContainsKey(guid))
                {
                    var (xValues, yValues) = _buffers[guid];
                    foreach (var (xValue, yValue) in plotDataPairs)
                    {
                        if (xValue < 0) // Undefined x values are marked with -1.
                            continue;

                        xValues.Add(xValue);
                        yValues.Add(yValue);
                    }

                    var lastFrame = frameIndex == frames.Count - 1;
                    if (IsBufferFull(xValues.Count) || lastFrame)
                    {
                        _dataDepot.GetDataSeries(guid).Append(xValues, yValues);

                        // Reset the buffers for the next batch of samples.
                        xValues.Clear();
                        yValues.Clear();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Packs all current samples into a single frame so AppendFrames treats it as the last frame
    /// and writes out every channel it contains.
    /// </summary>
    private IReadOnlyList<Frame> MovePlotDataOutOfDataSeries()
    {
        // Copy contents of data series to local buffer.
        var oldFrame = new Dictionary<Guid, List<(double, double)>>();
        foreach (var channelGuid in _dataDepot.ChannelGuids)
        {
            var series = _dataDepot.GetDataSeries(channelGuid);
            var plotDataPairs = new List<(double, double)>();
            for(int i = 0; i < series.Count; i++)
            {
                var xValue = series.XValues[i];
                var yValue = series.YValues[i];
                plotDataPairs.Add((xValue, yValue));
            }
            series.Clear(false);
            oldFrame.Add(channelGuid, plotDataPairs);
        }
        return new List<Frame> { oldFrame };
    }

    private static bool IsBufferFull(int numSamples)
    {
        return numSamples >= MIN_SAMPLES_PER_REDRAW;
    }
}
