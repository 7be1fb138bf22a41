/*
 * Combines two metric sources into one by comparing their results for every IMetricSource
 * calculation. Each method awaits the first source and then the second. It passes each pair of
 * numbers to ComparePoints, which applies the chosen ComparisonType, while GetComparisonUnit
 * checks that the two units match and picks the unit of the result. The co-activation types take a
 * separate path in CalculateCyclePointMetricAsync, which hands both per-point curves to the
 * co-activation calculations of MetricCalculatorService. ComparePoints and GetComparisonUnit throw
 * for the co-activation types, so those types produce results only through that path.
 */
using Plot_and_Store.Service.Analytics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;

namespace Plot_and_Store.Model.Analytics.Metric
{
    /// <summary>
    /// Compares the metric calculation for two different metric sources
    /// </summary>
    /// <remarks>
    /// This creates a new metric calculation that is the comparison of each point-wise metric value
    /// </remarks>
    public class ComparisonMetricSource : IMetricSource
    {
        /// <summary>
        /// A new Guid is generated for each instance, so two comparisons of the same sources still
        /// have distinct identities.
        /// </summary>
        public ComparisonMetricSource(Color color, IMetricSource first, IMetricSource second, ComparisonType comparisonType)
        {
            ComparisonType = comparisonType;
            Color = color;
            First = first;
            Second = second;
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// The type of "comparison" being performed
        /// </summary>
        public ComparisonType ComparisonType { get; }

        /// <summary>
        /// The first <see cref="IMetricSource"/> being compared.
        /// </summary>
        public IMetricSource First { get; }

        /// <summary>
        /// The second <see cref="IMetricSource"/> being compared.
        /// </summary>
        public IMetricSource Second { get; }

        /// <summary>
        /// Joins both source names with a space, so "Left" and "Right" give "Left Right". If either
        /// name is null, the comparison has no name.
        /// </summary>
        public string? Name
        {
            get
            {
                if (First.Name != null && Second.Name != null)
                {
                    return First.Name + " " + Second.Name;
                }
                return null;
            }
        }

        public Color Color { get; }
        public Guid Id { get; }

        public async Task<CalculatedChannel> CalculateCycleChannelMetricAsync(IMetricCalculator calculator, CalculationType type)
        {
            var firstValue = await First.CalculateCycleChannelMetricAsync(calculator, type);
            var secondValue = await Second.CalculateCycleChannelMetricAsync(calculator, type);
            // The unit check runs before any point is compared, so mismatched units throw even
            // when both series are empty.
            var result = new CalculatedChannel(new List<double>(), GetComparisonUnit(firstValue.Unit, secondValue.Unit));

            // When the series differ in length, the extra cycles of the longer series are dropped;
            // for example, 5 and 4 cycles give 4 compared values.
            for (int i = 0; i < Math.Min(firstValue.Values.Count, secondValue.Values.Count); i++)
            {
                result.Values.Add(ComparePoints(firstValue.Values[i], secondValue.Values[i]));
            }
            return result;
        }

        public async Task<CalculatedValue> CalculateCycleMetricAsync(IMetricCalculator calculator, CalculationType withinCycle, CalculationType betweenCycles)
        {
            (double firstValue, var firstUnit, int firstN) = await First.CalculateCycleMetricAsync(calculator, withinCycle, betweenCycles);
            (double secondValue, var secondUnit, int secondN) = await Second.CalculateCycleMetricAsync(calculator, withinCycle, betweenCycles);

            double comparisonValue = ComparePoints(firstValue, secondValue);
            // Each source first reduces its cycles to one value, and then the two values are
            // compared. N is the smaller count, so counts of 10 and 8 give 8.
            return new CalculatedValue(comparisonValue, GetComparisonUnit(firstUnit, secondUnit), Math.Min(firstN, secondN));
        }

        public async Task<CalculatedChannel> CalculateCyclePointChannelMetricAsync(IMetricCalculator calculator, CalculationType type)
        {
            var firstValue = await First.CalculateCyclePointChannelMetricAsync(calculator, type);
            var secondValue = await Second.CalculateCyclePointChannelMetricAsync(calculator, type);

            // Unlike the per-cycle version, point series must match in length exactly, and a
            // mismatch throws instead of truncating.
            if (firstValue.Values.Count != secondValue.Values.Count)
            {
                throw new InvalidOperationException("Channels must have the same number of data points to perform comparison");
            }

            // Pairs each point of the first series with the point at the same index in the second
            // series.
            return new CalculatedChannel(firstValue.Values.Select((first, i) => ComparePoints(first, secondValue.Values[i])).ToList(), GetComparisonUnit(firstValue.Unit, secondValue.Unit));
        }

        public async Task<CalculatedValue> CalculateCyclePointMetricAsync(IMetricCalculator calculator, CalculationType withinCycle, CalculationType betweenCycles)
        {
            // Co-activation types compare whole point-wise curves rather than two summary values,
            // so this branch does not use ComparePoints.
            if (ComparisonType == ComparisonType.PearsonCoActivation ||
                ComparisonType == ComparisonType.AucCoActivation ||
                ComparisonType == ComparisonType.CoActivationRatio)
            {
                // Find the cycle with the least number of points
                var firstN = await First.CalculateCycleMetricAsync(calculator, CalculationType.Min, CalculationType.Min);

                // Only betweenCycles shapes each point-wise curve here; withinCycle has no effect
                // on co-activation results.
                var firstValue = await First.CalculateCyclePointChannelMetricAsync(calculator, betweenCycles);
                var secondValue = await Second.CalculateCyclePointChannelMetricAsync(calculator, betweenCycles);
                var (value, unit) = await GetCoActivation(firstValue.Values, secondValue.Values, ComparisonType);
                // The count comes only from the first source's Min/Min cycle metric, whose value
                // is otherwise discarded. The second source's count is not consulted.
                return new CalculatedValue(value, unit, firstN.N);
            }
            else
            {
                var firstValue = await First.CalculateCyclePointMetricAsync(calculator, withinCycle, betweenCycles);
                var secondValue = await Second.CalculateCyclePointMetricAsync(calculator, withinCycle, betweenCycles);

                // Taking the smaller count means the result never reports more data than either
                // source had.
                int resultCount = Math.Min(firstValue.N, secondValue.N);
                return new CalculatedValue(ComparePoints(firstValue.Value, secondValue.Value), GetComparisonUnit(firstValue.Unit, secondValue.Unit), resultCount);
            }
        }

        private double ComparePoints(double first, double second)
        {
            // Subtraction and Division depend on order, so swapping First and Second changes their
            // results. PercentDifference and Asymmetry are symmetric.
            return ComparisonType switch
            {
                ComparisonType.Subtraction => first - second,
                ComparisonType.Division => first / second,
                ComparisonType.PercentDifference => GetPercentDifference(first, second),
                ComparisonType.Asymmetry => GetAsymmetry(first, second),
                _ => throw new NotImplementedException($"Unknown comparison type: {ComparisonType}")
            };
        }

        private SolmeLix.Utils.Units GetComparisonUnit(SolmeLix.Utils.Units first, SolmeLix.Utils.Units second)
        {
            // Units are compared with Equals, and a mismatch throws before any value is produced.
            if (!first.Equals(second))
            {
                throw new InvalidOperationException($"Cannot compare units of different types: {first} and {second}");
            }

            // Subtraction and Division report the shared input unit, while both percentage types
            // report percent points.
            return ComparisonType switch
            {
                ComparisonType.Subtraction => first,
                ComparisonType.Division => first,
                ComparisonType.PercentDifference => SolmeLix.Utils.Units.PercentPoints,
                ComparisonType.Asymmetry => SolmeLix.Utils.Units.PercentPoints,
                _ => throw new NotImplementedException($"Unknown comparison type: {ComparisonType}")
            };
        }

        /// <summary>
        /// Percent difference is calculated as the absolute value of difference over the average, multiplied by 100
        /// </summary>
        /// <remarks>
        /// Percent difference = (|x1 - x2| / ((x1 + x2) * 0.5)) * 100
        /// </remarks>
        private static double GetPercentDifference(double value1, double value2)
        {
            // For example, 12 and 8 give an average of 10 and a difference of 4, so the result is
            // 40. If both values are zero, the division is 0/0 and yields NaN.
            var average = (value1 + value2) * 0.5d;
            return (Math.Abs(value1 - value2)) / average * 100;
        }

        /// <summary>
        /// Asymmetry is calculated as the absolute value of difference over the larger value, multiplied by 100
        /// </summary>
        /// <remarks>
        /// Asymmetry = (|x2 - x1| / MAX(x2, x1)) * 100
        /// </remarks>
        private static double GetAsymmetry(double value1, double value2)
        {
            // For example, 8 and 10 give a difference of 2 over a maximum of 10, so the result is
            // 20.
            return Math.Abs(value1 - value2) / Math.Max(value1, value2) * 100;
        }

        /// <summary>
        /// Gets the selected co-activation metric
        /// </summary>
        /// <exception cref="NotImplementedException"></exception>
        private static async Task<(double value, SolmeLix.Utils.Units unit)> GetCoActivation(List<double> values1, List<double> values2, ComparisonType comparisonType)
        {
            // Pearson and AUC share one transform call that differs only in the calculation type
            // passed, while the ratio uses a separate call.
            var value = comparisonType switch
            {
                ComparisonType.PearsonCoActivation => await MetricCalculatorService.CalculateCoactivationTransform(values1, values2, Signals.Features.CyclicDomain.CalculationType.PearsonCoActivation),
                ComparisonType.AucCoActivation => await MetricCalculatorService.CalculateCoactivationTransform(values1, values2, Signals.Features.CyclicDomain.CalculationType.AUCCoActivation),
                ComparisonType.CoActivationRatio => await MetricCalculatorService.RunCoactivationRatio(values1, values2),
                _ => throw new NotImplementedException($"Unknown co-activation type: {comparisonType}"),
            };
            return value;
        }
    }
}
