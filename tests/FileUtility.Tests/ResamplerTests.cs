/*
 * Drives Resampler through its call order: LoadFile, then SetCustomSampleRate, then a DataReady
 * subscription, and finally an awaited resampling method. Fixed-rate runs report frames through
 * DataReady, while ResampleVariableDataOnly returns its frames directly. The tests cover each
 * interpolation method on a ramp, event order, channels with no fixed rate, padding before the
 * first variable sample, and a start trigger.
 */
using Evrelix.FileUtility.File_Writers.Utility;
using FileReader.Interface;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.Enums;

namespace FileUtility.Tests;

public class ResamplerTests
{
    // The EMG channel is the ramp 0, 1, 2, ... at 200 Hz; resampled to 800 Hz each method fills the
    // three points between two samples in its own way.
    [Theory]
    [InlineData(Resampler.Interpolation.SampleAndHold, new double[] { 0, 0, 0, 0, 1 })]
    [InlineData(Resampler.Interpolation.Linear, new double[] { 0, 0.25, 0.5, 0.75, 1 })]
    [InlineData(Resampler.Interpolation.Cosine, new double[] { 0, 0.1464466, 0.5, 0.8535534, 1 })]
    [InlineData(Resampler.Interpolation.Cubic, new double[] { 0, 0.34375, 0.5, 0.65625, 1 })]
    [InlineData(Resampler.Interpolation.Pchip, new double[] { 0, 0.25, 0.5, 0.75, 1 })]
    public async Task ResamplesRampTo800Hz(Resampler.Interpolation method, double[] expected)
    {
        // With two ACC samples per frame, ACC also runs at 200 Hz.
        using var trial = TestTrial.Read(TestTrial.WriteShpf(accSamplesPerFrame: 2));
        var resampler = new Resampler();
        resampler.LoadFile(trial, isSyncSamplingRates: false, resampleVariableChannels: false);
        resampler.SetCustomSampleRate(800);
        var frames = new Dictionary<int, Dictionary<Guid, (ushort, List<double>)>>();
        // Frames are keyed by FrameNum, so a repeated frame number would overwrite the earlier
        // frame.
        resampler.DataReady += (_, e) => frames[e.FrameNum] = e.Frame;

        // Only Pchip is given the trial's frames, read by BuilderUtility.ReadAllFrames; the other
        // methods work from the loaded file.
        await (method switch
        {
            Resampler.Interpolation.SampleAndHold => resampler.HoldResampleData(),
            Resampler.Interpolation.Linear => resampler.LinearResampleData(),
            Resampler.Interpolation.Cosine => resampler.CosineResampleData(),
            Resampler.Interpolation.Cubic => resampler.CubicResampleData(),
            _ => resampler.PchipResampleData(BuilderUtility.ReadAllFrames(trial)),
        });

        // Item2 is the sample list; the first five values of frame 0 span EMG samples 0 to 1,
        // compared within 1e-6.
        Assert.Equal(expected, frames[0][TestTrial.Emg].Item2.Take(5), (a, b) => Math.Abs(a - b) < 1e-6);
    }

    [Fact]
    public async Task RaisesDataReadyOncePerFrameWithEveryChannel()
    {
        using var trial = TestTrial.Read(TestTrial.WriteShpf());
        var resampler = new Resampler();
        resampler.LoadFile(trial, isSyncSamplingRates: false, resampleVariableChannels: false);
        resampler.SetCustomSampleRate(800);
        var raised = new List<(int Frame, int Channels)>();
        resampler.DataReady += (_, e) => raised.Add((e.FrameNum, e.Frame.Count));

        await resampler.LinearResampleData();

        Assert.NotEmpty(raised);
        // Frame numbers must arrive in order and without gaps, starting at 0.
        Assert.Equal(Enumerable.Range(0, raised.Count), raised.Select(r => r.Frame));
        Assert.All(raised, r => Assert.Equal(2, r.Channels));
    }

    [Fact]
    public async Task ChannelWithoutFixedRateDoesNotHoldBackFrames()
    {
        // Five frames, where the EMG channel has two fixed-rate samples per frame and the variable
        // channel one sample per frame.
        var trial = TestTrial.InMemory(5, [new TestChannel(TestTrial.Emg, "EMG 1", 200, 2), new VariableTestChannel(Variable)],
            f => new() { [TestTrial.Emg] = (0, [2 * f, 2 * f + 1]), [Variable] = (0, [f]) });
        var resampler = new Resampler();
        resampler.LoadFile(trial, isSyncSamplingRates: false, resampleVariableChannels: false);
        resampler.SetCustomSampleRate(800);
        var frames = new List<int>();
        resampler.DataReady += (_, e) => frames.Add(e.FrameNum);

        await resampler.LinearResampleData();

        Assert.NotEmpty(frames);
    }

    [Fact]
    public async Task PadsEachFrameBeforeTheFirstVariableSample()
    {
        // Only frames 2 and 4 hold a variable sample (5 and 7), and the other frames are empty.
        var trial = TestTrial.InMemory(5, [new VariableTestChannel(Variable)],
            f => new() { [Variable] = (0, f switch { 2 => [5], 4 => [7], _ => [] }) });
        var resampler = new Resampler();
        resampler.LoadFile(trial, isSyncSamplingRates: false, resampleVariableChannels: true);

        var frames = await resampler.ResampleVariableDataOnly(BuilderUtility.ReadAllFrames(trial));

        // Each output frame holds exactly one sample: three zeros ahead of the 5, then 6, which
        // lies between the 5 and the 7.
        Assert.Equal([0d, 0, 0, 5, 6], frames.Select(f => Assert.Single(f[Variable].samples)));
    }

    [Fact]
    public async Task StartTriggerDropsTheLastFrameOfEveryChannel()
    {
        // A start trigger offset of 500 is enabled on a trial of five frames.
        var trial = TestTrial.InMemory(5, [new TestChannel(TestTrial.Emg, "EMG 1", 200, 2), new VariableTestChannel(Variable)],
            f => new() { [TestTrial.Emg] = (0, [2 * f, 2 * f + 1]), [Variable] = (0, [f]) }, startTrigger: 500);
        var resampler = new Resampler();
        resampler.LoadFile(trial, isSyncSamplingRates: false, resampleVariableChannels: true);

        var frames = await resampler.ResampleVariableDataOnly(BuilderUtility.ReadAllFrames(trial));

        Assert.Equal(4, frames.Length);
        // Frame 3 still holds source frame 3's EMG samples (6, 7), so the EMG data is not shifted;
        // the source's last frame (8, 9) is gone.
        Assert.Equal([6d, 7], frames[3][TestTrial.Emg].samples);
        // The variable channel comes out one frame later than its source values 0 to 4, starting
        // with a 0, and its last value, 3, is lost.
        Assert.Equal([0d, 0, 1, 2], frames.Select(f => Assert.Single(f[Variable].samples)));
    }

    /// <summary>
    /// Shared id for the variable channel, used both for building frames and for looking them up.
    /// </summary>
    static readonly Guid Variable = Guid.NewGuid();

    /// <summary>
    /// A rate of -1 and -1 samples per frame, together with Variable timing read through
    /// IFileChannel, mark this as a channel with no fixed rate.
    /// </summary>
    record VariableTestChannel(Guid Guid) : TestChannel(Guid, "Force", -1, -1), IFileChannel
    {
        ChannelTiming IFileChannel.ChannelTiming => ChannelTiming.Variable;
    }
}
