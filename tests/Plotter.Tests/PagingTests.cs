/*
 * Tests paging of recorded data for review. DataLoadingWorker loads a first window of frames and
 * replaces it when the visible range moves far away. PlotDataManager unloads frames and prepends
 * others in the PlotDataDepot, which then answers value lookups by time. The fake Recording has
 * 100 frames, and frame i holds one sample of value i, so the stored Y values show exactly which
 * frames are loaded. Progress signals the end of a background load through a task the test awaits.
 */
using Evrelix.Plotter.Utility.Data;
using Evrelix.Plotter.Utility.PlotData;
using Microsoft.Extensions.Logging.Abstractions;
using Plotter.Model;

namespace Plotter.Tests;

/// <summary>
/// Review of recorded data: the plot holds a window of frames around the visible range and pages
/// frames in and out as the view moves.
/// </summary>
public class PagingTests
{
    /// <summary>
    /// Sample times in these tests are multiples of this, so a time divided by FrameTime gives the
    /// frame index.
    /// </summary>
    private const double FrameTime = 0.0135; // one frame, with a concatenation length of 1
    private static readonly Guid Channel = Guid.NewGuid();

    private sealed class Recording : IDataProvider
    {
        public int TotalNumConcatenatedFrames => 100;
        public int FrameConcatenationLength => 1;

        // Frame i holds one sample of value i at the frame's start time.
        public IReadOnlyList<Dictionary<Guid, List<(double time, double val)>>> GetFrames(int frameIndex, int numFrames) =>
            Enumerable.Range(frameIndex, Math.Min(numFrames, TotalNumConcatenatedFrames - frameIndex))
                .Select(i => new Dictionary<Guid, List<(double time, double val)>> { [Channel] = new() { (i * FrameTime, i) } })
                .ToList();
    }

    private sealed class Progress : IDataLoadingProgressUpdater
    {
        /// <summary>
        /// RunContinuationsAsynchronously stops the awaiting test from continuing on the worker's
        /// thread inside LoadingFinished.
        /// </summary>
        public TaskCompletionSource Finished { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
        public void LoadingStarted() { }
        public void ReportProgress(int stepsCompleted, int totalSteps) { }
        /// <summary>
        /// TrySetResult tolerates repeated finished loads, and only the first completes the task.
        /// </summary>
        public void LoadingFinished() => Finished.TrySetResult();
    }

    private sealed class Channel1 : IPlotterChannel
    {
        public Guid Guid => Channel;
        public string InternalName => "1A";
        public string Name => "EMG 1";
        public double RangeMin => -1;
        public double RangeMax => 1;
        /// <summary>
        /// One sample per frame, about 74 Hz.
        /// </summary>
        public double SampleRate => 1 / FrameTime;
        public string Unit => "V";
        public string ChannelType => "EMG";
        public bool DisplayChannel { get; set; } = true;
        public bool IsSelected { get; set; }
    }

    private static (PlotDataDepot depot, PlotDataManager manager, FrameTimeToIndexConverter converter) NewPlot()
    {
        var depot = new PlotDataDepot();
        depot.AddNewChannels(new List<IPlotterChannel> { new Channel1() });
        var converter = new FrameTimeToIndexConverter(1);
        return (depot, new PlotDataManager(depot, converter), converter);
    }

    private static IEnumerable<double> Values(PlotDataDepot depot) => depot.GetDataSeries(Channel).YValues;

    [Fact]
    public async Task Worker_loads_the_first_window_then_pages_to_where_the_view_moves()
    {
        var (depot, manager, converter) = NewPlot();
        var progress = new Progress();
        // With these arguments, the first load below holds frames 0 to 10 and a later window holds
        // 10 frames.
        var worker = new DataLoadingWorker(NullLogger<DataLoadingWorker>.Instance, progress, manager, new Recording(), converter, 10, 0.2);

        // The values are checked straight after StartWorker without any wait, so the first window
        // must be loaded before it returns.
        worker.StartWorker();
        Assert.Equal(Enumerable.Range(0, 11).Select(i => (double)i), Values(depot));

        // The view moves to frames 60 to 65, far from the loaded window: a new window of 10 frames
        // centred on it replaces the old one.
        worker.HandleVisibleRangeChanged(60.5 * FrameTime, 65.5 * FrameTime);
        // The timeout makes the test fail rather than hang if the page-in never finishes.
        await progress.Finished.Task.WaitAsync(TimeSpan.FromSeconds(20));
        await worker.StopWorkerAsync();

        // Frames 58 to 67 replace frames 0 to 10 entirely, and nothing of the first window is
        // kept.
        Assert.Equal(Enumerable.Range(58, 10).Select(i => (double)i), Values(depot));
    }

    [Fact]
    public void Overlapping_move_unloads_frames_outside_and_prepends_new_ones_in_time_order()
    {
        var (depot, manager, _) = NewPlot();
        var recording = new Recording();
        manager.AppendFrames(recording.GetFrames(5, 6));          // frames 5..10

        manager.UnloadFramesOutsideOfRange(3, 8);                 // keeps 5..8
        manager.PrependFrames(recording.GetFrames(3, 2));         // adds 3..4 before them

        Assert.Equal(new double[] { 3, 4, 5, 6, 7, 8 }, Values(depot));
        // X values must stay ascending, so prepended frames must go before the kept ones, not
        // after them.
        Assert.Equal(depot.GetDataSeries(Channel).XValues.OrderBy(x => x), depot.GetDataSeries(Channel).XValues);
    }

    // Frame i holds one sample of value i in the middle of the frame.
    private static List<Dictionary<Guid, List<(double time, double val)>>> MidFrameSamples(int first, int count) =>
        Enumerable.Range(first, count)
            .Select(i => new Dictionary<Guid, List<(double time, double val)>> { [Channel] = new() { ((i + 0.5) * FrameTime, i) } })
            .ToList();

    [Fact]
    public void Unloading_keeps_the_last_sample_inside_the_range()
    {
        var (depot, manager, _) = NewPlot();
        // Samples sit mid-frame, so frame i's sample lies at i + 0.5 frame times.
        manager.AppendFrames(MidFrameSamples(0, 10));             // frames 0..9

        // Both ends of the range are kept, including frame 6's sample at 6.5 frame times.
        manager.UnloadFramesOutsideOfRange(2, 6);

        Assert.Equal(new double[] { 2, 3, 4, 5, 6 }, Values(depot));
    }

    [Fact]
    public void Unloading_removes_every_sample_when_all_lie_outside_the_range()
    {
        var (before, beforeManager, _) = NewPlot();
        beforeManager.AppendFrames(MidFrameSamples(0, 5));        // frames 0..4
        var (after, afterManager, _) = NewPlot();
        afterManager.AppendFrames(MidFrameSamples(30, 5));        // frames 30..34

        // A range wholly after or wholly before the data must empty the series rather than keep an
        // edge sample.
        beforeManager.UnloadFramesOutsideOfRange(10, 20);
        afterManager.UnloadFramesOutsideOfRange(10, 20);

        Assert.Empty(Values(before));
        Assert.Empty(Values(after));
    }

    [Fact]
    public void Depot_reads_values_by_time_only_inside_the_data()
    {
        var (depot, manager, _) = NewPlot();
        manager.AppendFrames(new Recording().GetFrames(0, 10));

        // A time between the samples of frames 4 and 5 reads frame 4's value, 4.
        Assert.Equal(4, depot.GetValueByTime(Channel, 4.2 * FrameTime));
        // 12 frame times lies past the last sample at 9, so no index is found.
        Assert.Null(depot.GetIndexByTime(Channel, 12 * FrameTime));
        // Both end samples are included, which gives four values for frames 2 to 5.
        Assert.Equal(new double[] { 2, 3, 4, 5 }, depot.GetValueRangeByTime(Channel, 2 * FrameTime, 5 * FrameTime));
    }
}
