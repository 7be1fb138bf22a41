using Evrelix.Plotter.Utility.Data;
using Evrelix.Plotter.Utility.PlotData;
using Plotter.Model;

namespace Plotter.Tests;

/// <summary>
/// Unloading keeps only the samples from the start of the first kept frame up to, but not
/// including, the start of the frame after the last kept one.
/// </summary>
public class PlotDataManagerTests
{
    private const double FrameTime = 0.0135; // one frame, with a concatenation length of 1
    private static readonly Guid Channel = Guid.NewGuid();

    private sealed class Channel1 : IPlotterChannel
    {
        public Guid Guid => Channel;
        public string InternalName => "1A";
        public string Name => "EMG 1";
        public double RangeMin => -1;
        public double RangeMax => 1;
        public double SampleRate => 2 / FrameTime;
        public string Unit => "V";
        public string ChannelType => "EMG";
        public bool DisplayChannel { get; set; } = true;
        public bool IsSelected { get; set; }
    }

    // Frame i holds one sample of value i in the middle of the frame.
    private static List<Dictionary<Guid, List<(double time, double val)>>> Frames(int first, int count) =>
        Enumerable.Range(first, count)
            .Select(i => new Dictionary<Guid, List<(double time, double val)>> { [Channel] = new() { ((i + 0.5) * FrameTime, i) } })
            .ToList();

    private static (PlotDataDepot depot, PlotDataManager manager) NewPlot()
    {
        var depot = new PlotDataDepot();
        depot.AddNewChannels(new List<IPlotterChannel> { new Channel1() });
        return (depot, new PlotDataManager(depot, new FrameTimeToIndexConverter(1)));
    }

    [Fact]
    public void Unloading_keeps_the_last_sample_inside_the_range()
    {
        var (depot, manager) = NewPlot();
        manager.AppendFrames(Frames(0, 10));                      // frames 0..9

        manager.UnloadFramesOutsideOfRange(2, 6);

        Assert.Equal(new double[] { 2, 3, 4, 5, 6 }, depot.GetDataSeries(Channel).YValues);
    }

    [Fact]
    public void Unloading_removes_every_sample_when_all_lie_before_the_range()
    {
        var (depot, manager) = NewPlot();
        manager.AppendFrames(Frames(0, 5));                       // frames 0..4

        manager.UnloadFramesOutsideOfRange(10, 20);

        Assert.Empty(depot.GetDataSeries(Channel).YValues);
    }

    [Fact]
    public void Unloading_removes_every_sample_when_all_lie_after_the_range()
    {
        var (depot, manager) = NewPlot();
        manager.AppendFrames(Frames(30, 5));                      // frames 30..34

        manager.UnloadFramesOutsideOfRange(10, 20);

        Assert.Empty(depot.GetDataSeries(Channel).YValues);
    }
}
