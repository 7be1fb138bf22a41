/*
 * Tests the less common paths of the Signals library. These include the calculations CyclicDomain
 * refuses, point analysis and the cyclic graph across cycles, and edge cases of co-activation.
 * Cycle standardisation, DataResampler's interpolation modes, FFT zero padding and the increment
 * rules of WindowSettings are covered too.
 */
using System.Collections.Generic;
using Signals;
using Signals.Features;
using Signals.Resamplers;
using static Signals.Features.CyclicDomain;

namespace Signals.Tests;

public class SignalsBranchTests
{
    [Fact]
    public void CyclicDomain_RefusesWhatItCannotCalculate()
    {
        // The cycles have 2 and 3 samples, so they differ in length.
        var cycles = new List<List<double>> { new() { 1, 2 }, new() { 3, 6, 9 } };

        // Each call here must throw exactly Exception, not a subtype, as Assert.Throws demands.
        Assert.Throws<Exception>(() => CycleMetricAnalysis(cycles, CalculationType.Integral));
        Assert.Throws<Exception>(() => CycleMetricAnalysis(cycles, CalculationType.MedFreq, -1));
        // Average point analysis is refused for these unequal cycles, while the next test runs it
        // on equal ones.
        Assert.Throws<Exception>(() => CyclePointAnalysis(cycles, CalculationType.Average));
        Assert.Throws<Exception>(() => CyclePointAnalysis(new() { new() { 1 } }, CalculationType.PeakPoint));
        Assert.Throws<Exception>(() => CyclicGraph(cycles));
        // The second list has one cycle against two in the first.
        Assert.Throws<Exception>(() => CyclicCoActivation(cycles, new() { new() { 1 } }, CalculationType.AUCCoActivation));
        // Max is not a co-activation type.
        Assert.Throws<Exception>(() => CyclicCoActivation(cycles, cycles, CalculationType.Max));
    }

    [Fact]
    public void PointAnalysisAndGraph_WorkAcrossCyclesAtEachSample()
    {
        var cycles = new List<List<double>> { new() { 1, 2 }, new() { 3, 6 } };

        // The average is taken at each sample index: (1 + 3) / 2 = 2 and (2 + 6) / 2 = 4.
        Assert.Equal(new double[] { 2, 4 }, CyclePointAnalysis(cycles, CalculationType.Average));

        // Rows hold the maximum, average and minimum at each index, for example max(1, 3) = 3 and
        // min(2, 6) = 2.
        var graph = CyclicGraph(cycles);
        Assert.Equal(new double[] { 3, 6 }, graph[0]);
        Assert.Equal(new double[] { 2, 4 }, graph[1]);
        Assert.Equal(new double[] { 1, 2 }, graph[2]);
    }

    [Fact]
    public void CoActivation_StandardisesPairsAndKeepsOneEntryPerPair()
    {
        // The first pair, 0,1,2 and 0,2, differ in length and are standardised before correlating,
        // which gives 1. The constant cycle 1,1,1 has no variance, so its correlation is NaN.
        var pearson = CyclicCoActivation(new() { new() { 0, 1, 2 }, new() { 1, 1, 1 } }, new() { new() { 0, 2 }, new() { 1, 2, 3 } }, CalculationType.PearsonCoActivation);
        // the point where both are 0 adds nothing but still counts: (0 + 0.5) / 2
        var auc = CyclicCoActivation(new() { new() { 0, 2 } }, new() { new() { 0, 4 } }, CalculationType.AUCCoActivation);

        Assert.Equal(1, pearson[0], 12);
        Assert.True(double.IsNaN(pearson[1]));
        // The mean 0.25 is reported as the percentage 25.
        Assert.Equal(25, auc[0]);
    }

    [Fact]
    public void CycleStandardization_ReturnsEqualCyclesAsTheyAre()
    {
        var cycles = new List<List<double>> { new() { 1, 2 }, new() { 3, 4 } };

        // Cycles already of equal length come back as the same list object.
        Assert.Same(cycles, CycleStandardization(cycles));
        // With a target length of 2, the samples 1,2,3 resample linearly to their two ends, 1 and
        // 3.
        Assert.Equal(new double[] { 1, 3 }, CycleStandardization(new() { new() { 1, 2, 3 } }, 2, Utilities.ResampleType.Linear)[0]);
    }

    [Theory]
    [InlineData(Utilities.ResampleType.SampleAndHold, new double[] { 0, 0, 0, 0, 4, 4, 4 })]
    [InlineData(Utilities.ResampleType.Cubic, new double[] { 0, -0.5, 0, 2, 4, 4.5, 4 })]
    public void DataResampler_InterpolatesBetweenSamples(Utilities.ResampleType type, double[] expected)
    {
        // Four samples are stretched to seven, so the originals land on indices 0, 2, 4 and 6.
        // Cubic overshoots to -0.5 and 4.5 beside the step, while sample-and-hold keeps the
        // earlier value.
        var resampled = new DataResampler(new DataSettings(new List<double> { 0, 0, 4, 4 }, 7), type).Resample();

        // Rounding to 9 places absorbs floating-point error in the interpolated values.
        Assert.Equal(expected, resampled.Select(v => Math.Round(v, 9)));
    }

    [Fact]
    public void DataResampler_CosineEasesBetweenTwoSamples()
    {
        var resampled = new DataResampler(new DataSettings(new List<double> { 0, 4 }, 3), Utilities.ResampleType.Cosine).Resample();
        var quarter = new DataResampler(new DataSettings(new List<double> { 0, 4 }, 5), Utilities.ResampleType.Cosine).Resample();

        Assert.Equal(new double[] { 0, 2, 4 }, resampled.Select(v => Math.Round(v, 9)));
        // Three points give the midpoint 2. With five points, index 1 lies a quarter of the way,
        // and cosine easing gives 4·(1 − cos(π/4))/2.
        Assert.Equal(2 * (1 - Math.Cos(Math.PI / 4)), quarter[1], 12);
    }

    [Fact]
    public void FFT_PadsToAPowerOfTwo()
    {
        // Six samples are padded to eight. A 0.5 s step is 2 Hz, so bins are 2 / 8 = 0.25 Hz
        // apart. The DC bin is 6 / 8 = 0.75, so the padding adds zeros.
        var (mag, freq) = FrequencyDomain.FFT(new double[] { 1, 1, 1, 1, 1, 1 }, 0.5);

        Assert.Equal(new double[] { 0, 0.25, 0.5, 0.75 }, freq);
        Assert.Equal(0.75, mag[0], 12);
    }

    [Fact]
    public void WindowSettings_SetsAndBoundsTheIncrement()
    {
        // A float second argument is an overlap fraction: 40 samples at 0.75 overlap step by 10,
        // and no overlap steps by the full 40.
        Assert.Equal(10, new WindowSettings(40, 0.75f).SampleIncrement);
        Assert.Equal(40, new WindowSettings(40, 0f).SampleIncrement);
        // An integer increment larger than the window is capped at 10, and 0 is raised to 1.
        Assert.Equal(10, new WindowSettings(10, 20).SampleIncrement);
        Assert.Equal(1, new WindowSettings(10, 0).SampleIncrement);
        // 0.25 s at 1000 Hz is 250 samples, and a 0.125 s step is 125 samples.
        Assert.Equal((250, 1), (new WindowSettings(0.25, 1, 1000).NumberOfSamples, new WindowSettings(0.25, 1, 1000).SampleIncrement));
        Assert.Equal((250, 125), (new WindowSettings(0.25, 0.125, 1000).NumberOfSamples, new WindowSettings(0.25, 0.125, 1000).SampleIncrement));
        // An overlap above 1 is refused, and so is a window of 3 over only two data samples, which
        // throws its own exception.
        Assert.Throws<ArgumentException>(() => new WindowSettings(10, 1.5f));
        Assert.Throws<IncorrectWindowSettingsException>(() => new WindowSettings(3, 1, new double[] { 1, 1 }));
    }
}
