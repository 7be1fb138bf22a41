/*
 * Checks numeric results from the Signals library: RMS and MAV, debounced thresholding,
 * NearlyEqual, full convolution, integration, the Parzen window, and FFT median frequency. Several
 * tests also confirm that the caller's input array is left unchanged after a call.
 */
using Signals;
using Signals.Features;
using Signals.Windows;

namespace Signals.Tests;

public class SignalsResultTests
{
    [Fact]
    public void RmsAndMav_LeaveTheCallersSignalUnchanged()
    {
        double[] signal = { 2, -2, 4, 0 };

        // The squares 4 + 4 + 16 + 0 = 24, divided by 4, give 6, so RMS is √6; MAV is (2 + 2 + 4 +
        // 0) / 4 = 2.
        Assert.Equal(Math.Sqrt(6), Metrics.RMS(signal), 12);
        Assert.Equal(2, Metrics.MAV(signal));

        Assert.Equal(new double[] { 2, -2, 4, 0 }, signal);
        // A second call on the same array gives the same value, so the first call changed nothing
        // it depends on.
        Assert.Equal(Math.Sqrt(6), Metrics.RMS(signal), 12);
    }

    [Fact]
    public void Thresholding_HoldsEachStateForTheDebounceDelay()
    {
        double[] signal = { 5, 0, 5, 0, 5, 0 };

        // The signal crosses 2 at every sample, yet the output switches only once, from 1 to -1
        // after the third sample.
        Assert.Equal(new double[] { 1, 1, 1, -1, -1, -1 }, TimeDomain.Thresholding(signal, 2, 2));
    }

    [Fact]
    public void NearlyEqual_ComparesIntegersByTheirDifference()
    {
        // The difference of 90 exceeds the tolerance of 1, while the difference of 2 is within 3.
        Assert.False(Utilities.NearlyEqual(10, 100, 1));
        Assert.True(Utilities.NearlyEqual(10, 12, 3));
    }

    [Fact]
    public void Convolve_GivesTheFullConvolution()
    {
        // The full length is 2 + 3 - 1 = 4: 1, then 1 + 2, then 2 + 3, then 3.
        Assert.Equal(new double[] { 1, 3, 5, 3 }, Utilities.Convolve(new double[] { 1, 1 }, new double[] { 1, 2, 3 }));
    }

    [Fact]
    public void Integral_OfOnesOnAUniformGridIsTheLength()
    {
        // Item1 is the integral: ones over 0 to 2 give 2, and over 0 to 3 give 3.
        Assert.Equal(2, Utilities.Integral(new double[] { 1, 1, 1 }, new double[] { 0, 1, 2 }).Item1, 12);
        Assert.Equal(3, Utilities.Integral(new double[] { 1, 1, 1, 1 }, new double[] { 0, 1, 2, 3 }).Item1, 12);
    }

    [Fact]
    public void ParzenWindow_UsesTheInnerFormulaUpToAQuarterOfTheLength()
    {
        // For length 8 the centre is at 3.5, so index 2 is 1.5 away; 1.5 / 4 = 0.375, and 1 - 6 ×
        // 0.375² × 0.625 = 0.47265625.
        var w = WindowGenerators.ParzenWindow(8);

        Assert.Equal(0.47265625, w[2], 12);
        // Index 5 lies the same 1.5 from the centre, so it mirrors index 2.
        Assert.Equal(0.47265625, w[5], 12);
    }

    [Fact]
    public void FFT_LeavesAPowerOfTwoSignalUnchanged()
    {
        double[] signal = { 1, 2, 3, 4 };

        // The length of 4 is already a power of two.
        FrequencyDomain.FFT(signal, 0.5);

        Assert.Equal(new double[] { 1, 2, 3, 4 }, signal);
    }

    [Fact]
    public void FFTMedianFreq_OfAZeroSpectrumIsNaN()
    {
        double[] freq = { 0, 1, 2, 3 };

        // An all-zero spectrum gives NaN, and so does a threshold of 5, which lies above every
        // magnitude.
        Assert.True(double.IsNaN(FrequencyDomain.FFTMedianFreq(new double[4], freq)));
        Assert.True(double.IsNaN(FrequencyDomain.FFTMedianFreq(new double[] { 1, 2, 1, 0 }, freq, threshold: 5)));
    }

    [Fact]
    public void FFTMedianFreq_LeavesTheCallersMagnitudesUnchanged()
    {
        double[] mag = { 1, 0.4, 1, 0 };

        // The 0.4 lies below the 0.5 threshold, yet the caller's array still holds it afterwards.
        FrequencyDomain.FFTMedianFreq(mag, new double[] { 0, 1, 2, 3 }, threshold: 0.5);

        Assert.Equal(new double[] { 1, 0.4, 1, 0 }, mag);
    }
}
