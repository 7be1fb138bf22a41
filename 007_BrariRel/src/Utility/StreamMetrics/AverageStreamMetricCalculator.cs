/*
 * Reports the mean of the collected samples; Average throws when the sample set is empty.
 */
using BrariRel.Model;
using System.Linq;

namespace BrariRel.Utility.StreamMetrics
{
    internal class AverageStreamMetricCalculator : StreamMetricCalculator<double>
    {
        protected override double CalculateResult(double[] samples) => samples.Average();
    }
}
