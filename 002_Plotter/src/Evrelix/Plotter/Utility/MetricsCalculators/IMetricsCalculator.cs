/*
 * Declares metrics computed from a list of samples, each returning a nullable result; RMS, peak
 * and integral also take the sample rate.
 */
using System.Collections.Generic;

namespace Evrelix.Plotter.Utility.MetricsCalculators
{
    public interface IMetricsCalculator
    {
        double? GetRMS(List<double> samples, double sampleRate);
        double? GetPeakToPeak(List<double> samples);
        (double? peak, double? timeOfPeak) GetPeak(List<double> samples, double sampleRate);
        double? GetIntegral(List<double> samples, double sampleRate);
    }
}
