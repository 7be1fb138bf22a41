/*
 * Tests the main calculations of the Signals library against values worked out by hand. These
 * cover summary statistics and box-plot whiskers, per-cycle metrics, and Pearson and area
 * co-activation. Cycle standardisation, FFT-based frequency features, time-domain crossings and
 * slope changes, and the moving-window filters are also checked. Cosine8 gives a spectrum with
 * known lines for the frequency tests.
 */
using System.Collections.Generic;
using Signals;
using Signals.Features;
using Signals.Filters;
using static Signals.Features.CyclicDomain;

namespace Signals.Tests;

public class SignalsTests
{
    // 0.5 + cos(2π·25·t) sampled at 100 Hz: 8 samples put the 25 Hz line in bin 2.
    static double[] Cosine8() => new double[] { 1.5, 0.5, -0.5, 0.5, 1.5, 0.5, -0.5, 0.5 };

    [Fact]
    public void Statistics_GiveMedianQuartilesWhiskersAndAmplitudes()
    {
        // Sorted, the data is 1 to 9 and then 40. The median averages the fifth and sixth values,
        // (5 + 6) / 2 = 5.5, and the halves 1..5 and 6..40 have medians 3 and 8.
        var data = new List<double> { 7, 1, 3, 5, 9, 2, 8, 4, 6, 40 };
        double lower = Metrics.LowerQuartile(data), upper = Metrics.UpperQuartile(data);

        Assert.Equal(5.5, Metrics.Median(data));
        Assert.Equal((3, 8), (lower, upper));
        Assert.Equal(1, Metrics.BoxPlotMinimum(data, lower, upper));
        // 40 lies outside the whisker, so the maximum is 9.
        Assert.Equal(9, Metrics.BoxPlotMaximum(data, lower, upper));
        // RMS is sqrt((4 + 4 + 16 + 0) / 4) = sqrt 6. AC RMS first removes the mean 1, giving
        // sqrt((1 + 9 + 9 + 1) / 4) = sqrt 5. MAV is (2 + 2 + 4 + 0) / 4 = 2.
        Assert.Equal(Math.Sqrt(6), Metrics.RMS(new double[] { 2, -2, 4, 0 }), 12);
        Assert.Equal(Math.Sqrt(5), Metrics.ACRMS(new double[] { 2, -2, 4, 0 }), 12);
        Assert.Equal(2, Metrics.MAV(new double[] { 2, -2, 4, 0 }));
        Assert.Equal((12, 2), (Metrics.LCM(4, 6), Metrics.GCF(4, 6)));
    }

    [Fact]
    public void CycleMetricAnalysis_GivesOneValuePerCycle()
    {
        var cycles = new List<List<double>> { new() { 1, 3, 2 }, new() { 4, 0, 2, 6 } };

        Assert.Equal(new double[] { 3, 6 }, CycleMetricAnalysis(cycles, CalculationType.Max));
        // Averages are 6 / 3 = 2 and 12 / 4 = 3.
        Assert.Equal(new double[] { 2, 3 }, CycleMetricAnalysis(cycles, CalculationType.Average));
        Assert.Equal(new double[] { 6, 12 }, CycleMetricAnalysis(cycles, CalculationType.Sum));
        // Peak percent is the peak's index over the cycle length: index 1 of 3 and index 3 of 4.
        Assert.Equal(new double[] { 1 / 3.0, 0.75 }, CycleMetricAnalysis(cycles, CalculationType.PeakPercent));
        // At rate 10, the peak index 3 gives a time to peak of 3 / 10 = 0.3.
        Assert.Equal(0.3, CycleMetricAnalysis(cycles, CalculationType.TimeToPeak, 10)[1], 12);
        // trapezoids: (2 + 2.5) / 2 Hz and (2 + 1 + 4) / 2 Hz
        Assert.Equal(new double[] { 2.25, 3.5 }, CycleMetricAnalysis(cycles, CalculationType.Integral, 2));
    }

    [Fact]
    public void CyclicCoActivation_GivesPearsonAndAucPerPair()
    {
        var first = new List<List<double>> { new() { 1, 2, 4 }, new() { 1, 2, 3 } };
        var second = new List<List<double>> { new() { 2, 4, 8 }, new() { 3, 2, 1 } };

        // The first pair is proportional, with the second twice the first, so r = 1. The second
        // pair runs in opposite directions, so r = -1.
        var pearson = CyclicCoActivation(first, second, CalculationType.PearsonCoActivation);
        var auc = CyclicCoActivation(new() { new() { 1, 2, 4 } }, new() { new() { 2, 2, 2 } }, CalculationType.AUCCoActivation);

        Assert.Equal(1, pearson[0], 12);
        Assert.Equal(-1, pearson[1], 12);
        // Point ratios of smaller to larger are 1/2, 2/2 and 2/4. Their mean, 2/3, is reported as
        // a percentage.
        Assert.Equal(200 / 3.0, auc[0], 12);
    }

    [Fact]
    public void CycleStandardization_StretchesCyclesToTheLongest()
    {
        var cycles = new List<List<double>> { new() { 0, 2 }, new() { 1, 2, 3, 4, 5 } };

        // Without a length, cycles stretch to the longest, five samples. So 0,2 becomes 0 to 2 in
        // steps of 0.5, and the longest cycle is unchanged.
        var linear = CycleStandardization(cycles, Utilities.ResampleType.Linear);
        // With no resample type given, a straight line of four samples stretched to seven stays on
        // the line.
        var pchip = CycleStandardization(new List<List<double>> { new() { 0, 2, 4, 6 } }, 7);

        Assert.Equal(new double[] { 0, 0.5, 1, 1.5, 2 }, linear[0]);
        Assert.Equal(new double[] { 1, 2, 3, 4, 5 }, linear[1]);
        Assert.Equal(new double[] { 0, 1, 2, 3, 4, 5, 6 }, pchip[0].Select(v => Math.Round(v, 9)));
    }

    [Fact]
    public void FrequencyFeatures_FindTheSpectrumOfACosine()
    {
        // 0.01 s between samples gives bins 100 / 8 = 12.5 Hz apart. The magnitude is 0.5 at DC
        // from the offset and 1 at 25 Hz.
        var (mag, freq) = FrequencyDomain.FFT(Cosine8(), 0.01);

        Assert.Equal(new double[] { 0, 12.5, 25, 37.5 }, freq);
        Assert.Equal(new double[] { 0.5, 0, 1, 0 }, mag.Select(v => Math.Round(v, 9)));
        Assert.Equal((25, 1), (FrequencyDomain.FFTPeakFreq(mag, freq).freq, Math.Round(FrequencyDomain.FFTPeakFreq(mag, freq).mag, 9)));
        Assert.Equal(25, FrequencyDomain.FFTMedianFreq(mag, freq));
        // Half of the total 2.4 is passed at 12.5 Hz, where the cumulative sum is 1 + 0.4 = 1.4.
        // The threshold of 0.5 on the next line moves the answer to 25.
        Assert.Equal(12.5, FrequencyDomain.FFTMedianFreq(new double[] { 1, 0.4, 1, 0 }, freq));
        Assert.Equal(25, FrequencyDomain.FFTMedianFreq(new double[] { 1, 0.4, 1, 0 }, freq, threshold: 0.5));
        // MedFreq per cycle at rate 100 gives the same 25 Hz as the direct FFT at 0.01 s.
        Assert.Equal(25, CycleMetricAnalysis(new() { Cosine8().ToList() }, CalculationType.MedFreq, 100)[0]);
        // Arc length sums the straight-line steps between neighbouring spectrum points, each 12.5
        // Hz wide, with magnitude steps of 3, 1 and 1.
        Assert.Equal(Math.Sqrt(12.5 * 12.5 + 9) + 2 * Math.Sqrt(12.5 * 12.5 + 1), FrequencyDomain.SpectralArcLength(new double[] { 3, 0, 1, 0 }, freq), 9);
    }

    [Fact]
    public void TimeDomain_FindsCrossingsTurnsAndWaveformLength()
    {
        double[] signal = { 1, -1, -2, 3, 4, -5 };

        var (indexes, polarity) = TimeDomain.ZeroCrossings(signal);

        // Crossings are reported at the sample before the sign flips: 1→-1 at 0, -2→3 at 2 and
        // 4→-5 at 4. A value of -1 marks a fall.
        Assert.Equal(new[] { 0, 2, 4 }, indexes);
        Assert.Equal(new[] { -1, 1, -1 }, polarity);
        Assert.Equal(new[] { 0, 4 }, TimeDomain.ZeroCrossings(signal, 2).indexes);
        // GetThreshold finds crossings of level 2 instead of 0, here -2→3 and 4→-5. Thresholding
        // maps samples above 2 to 1 and the rest to -1.
        Assert.Equal(new[] { 2, 4 }, signal.GetThreshold(2).indexes);
        Assert.Equal(new double[] { -1, -1, -1, 1, 1, -1 }, TimeDomain.Thresholding(signal, 2));
        // The slope changes sign at the trough -2 and at the peak 4.
        Assert.Equal(new[] { 2, 4 }, TimeDomain.SlopeSignChanges(signal));
        // Waveform length sums the absolute steps: 2 + 1 + 5 + 1 + 9 = 18.
        Assert.Equal(18, TimeDomain.WaveformLength(signal));
    }

    [Fact]
    public void MovingFilters_ReduceAWindowToOneValue()
    {
        double[] W() => new double[] { 2, -2, 4, 0 };
        var settings = new WindowSettings(4, 4, null);
        settings.sampleFrequency = 2;

        Assert.Equal(Math.Sqrt(6), new MovingRMS(settings, "RMS").Filter(W()), 12);
        Assert.Equal(Math.Sqrt(5), new MovingACRMS().Filter(W()), 12);
        Assert.Equal(1, new MovingAverage(settings, "Average").Filter(W()));
        Assert.Equal(2, new MovingMAV().Filter(W()));
        Assert.Equal(4, new MovingSum().Filter(W()));
        // At the 2 Hz rate set above, trapezoids 0 + 1 + 2 = 3, divided by 2, give 1.5.
        Assert.Equal(1.5, new MovingIntegral(settings, "Integral").Filter(W()));
        // GetAllWindowSettings returns the filter's own settings object, not a copy.
        Assert.Same(settings, new Dictionary<int, MovingWindow> { { 7, new MovingRMS(settings, "RMS") } }.GetAllWindowSettings()[0]);
    }
}
