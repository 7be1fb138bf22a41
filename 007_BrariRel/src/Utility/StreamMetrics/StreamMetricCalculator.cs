using BrariRel.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrariRel.Utility.StreamMetrics
{
    /// <summary>
    /// Gathers samples over several AddData calls and reduces them to a single result when asked.
    /// </summary>
    internal abstract class StreamMetricCalculator<T>
    {
        private readonly List<double> _samples = new List<double>();
        protected abstract T CalculateResult(double[] samples);

        public void AddData(IEnumerable<double> data)
        {
            _samples.AddRange(data);
        }
        public void Reset()
        {
            _samples.Clear();
        }
        public T CalculateResult() => CalculateResult(_samples.ToArray());
        /// <summary>
        /// percentTrimmed is a fraction dropped from each end by position in arrival order, not by
        /// value.
        /// </summary>
        public T CalculateResult(double percentTrimmed) => CalculateResult(GetTrimmedSamples(percentTrimmed));

        private double[] GetTrimmedSamples(double percentTrimmed)
        {
            if (percentTrimmed >= 0.5)
            {
                throw new ArgumentException($"Value must be less than 0.5 {percentTrimmed}", nameof(percentTrimmed));
            }
            var totalSamples = _samples.Count;
            var dropped = (int)(totalSamples * percentTrimmed);
            return _samples.Where((sample, index) =>
            {
                // Drops a whole number of samples from each end. With 11 samples and 0.1, only
                // indexes 0 and 10 are dropped. As the fraction is below 0.5, at least one sample
                // is always kept when any were collected.
                return index >= dropped && index < totalSamples - dropped;
            }).ToArray();
        }
    }
}
