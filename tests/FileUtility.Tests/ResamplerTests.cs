using Evrelix.FileUtility.File_Writers.Utility;
using FileReader.Shpf.Builder.ModelBuilders.Utility;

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
        using var trial = TestTrial.Read(TestTrial.WriteShpf(accSamplesPerFrame: 2));
        var resampler = new Resampler();
        resampler.LoadFile(trial, isSyncSamplingRates: false, resampleVariableChannels: false);
        resampler.SetCustomSampleRate(800);
        var frames = new Dictionary<int, Dictionary<Guid, (ushort, List<double>)>>();
        resampler.DataReady += (_, e) => frames[e.FrameNum] = e.Frame;

        await (method switch
        {
            Resampler.Interpolation.SampleAndHold => resampler.HoldResampleData(),
            Resampler.Interpolation.Linear => resampler.LinearResampleData(),
            Resampler.Interpolation.Cosine => resampler.CosineResampleData(),
            Resampler.Interpolation.Cubic => resampler.CubicResampleData(),
            _ => resampler.PchipResampleData(BuilderUtility.ReadAllFrames(trial)),
        });

        Assert.Equal(expected, frames[0][TestTrial.Emg].Item2.Take(5), (a, b) => Math.Abs(a - b) < 1e-6);
    }
}
