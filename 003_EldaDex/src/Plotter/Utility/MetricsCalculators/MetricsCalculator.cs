/*
 * Computes single-number metrics over a list of samples by running one transform through
 * StaticTransform.RunStaticTransforms and reading back its output lists. Each public method
 * returns null, or a pair of nulls, for an empty list before any transform runs. Single-value
 * metrics need exactly one output list holding exactly one value, since Single throws otherwise.
 * GetPeak instead reads the peak from list 0 and its time from list 1.
 */
using System.Collections.Generic;
using System.Linq;
using SolmeLix.Transforms;
using Evrelix.Plotter.Utility.MetricsCalculators;
using SolmeLix.Channels;

namespace EldaDex.Plotter.Utility.MetricsCalculators
{
    internal class MetricsCalculator : IMetricsCalculator
    {
        #region Private Data Members

        private static readonly StaticTransform _staticTransformManager = new StaticTransform();

        #endregion

        #region Public Methods

        public double? GetRMS(List<double> samples, double sampleRate)
        {
            if (!samples.Any())
                return null;

            var outputData = RunTransform(new TransformRMS(), samples, sampleRate);

            return outputData.Single().Single();
        }

        public double? GetPeakToPeak(List<double> samples)
        {
            if (!samples.Any())
                return null;

            // The sample rate is passed as -1 here; this metric takes no rate from its caller.
            var outputData = RunTransform(new TransformPeakToPeak(), samples, -1);

            return outputData.Single().Single();
        }

        public (double? peak, double? timeOfPeak) GetPeak(List<double> samples, double sampleRate)
        {
            if (!samples.Any())
                return (null, null);

            var outputData = RunTransform(new TransformPeakValue(), samples, sampleRate);
            var peak = outputData[0].Single();
            var peakTime = outputData[1].Single();

            return (peak, peakTime);
        }

        public double? GetIntegral(List<double> samples, double sampleRate)
        {
            if (!samples.Any())
                return null;

            // Both window arguments are the full sample count, and the sample rate is set on the
            // settings before the moving integral filter is built from them.
            var windowSettings = new Signals.WindowSettings(samples.Count, samples.Count, null);
            windowSettings.sampleFrequency = sampleRate;
            var movingIntegral = new Signals.Filters.MovingIntegral(windowSettings, "Integral");

            var outputData = RunTransform(new WindowedIntegral(movingIntegral), samples, sampleRate);

            return outputData.Single().Single();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Wraps the single transform in a list because the static runner takes a list of
        /// transforms.
        /// </summary>
        private List<List<double>> RunTransform(Transform transform, List<double> samples, double sampleRate)
        {
            var transforms = new List<Transform> { transform };

            return StaticTransform.RunStaticTransforms(transforms, sampleRate, samples);
        }

        #endregion
    }
}
