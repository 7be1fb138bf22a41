using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Service.Analytics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;

namespace Plot_and_Store.Model.Analytics.Metric
{
    /// <summary>
    /// Provides a single metric calculated over multiple channels
    /// </summary>
    /// <remarks>
    /// This calculates the metric for each individual channel and returns the result as a new channel
    ///
    /// Aggregating is an element-wise sum, not a full-vector norm (RMS).
    /// For example: Channels "A" and "B" produce 2 channels per trial; the result will be a single output channel, named by the user.
    /// Each repetition of that output channel will be the sum of the corresponding repetitions of channels "A" and "B".
    /// </remarks>
    public class AggregateMetricSource : IMetricSource
    {
        /// <summary>
        /// Channels is kept as given and enumerated again on every calculation, so a lazy sequence
        /// is re-evaluated each call.
        /// </summary>
        public AggregateMetricSource(Color color, string name, IEnumerable<ReportInputChannelModel> channels)
        {
            Channels = channels;
            Color = color;
            Name = name;
            Id = Guid.NewGuid();
        }

        public IEnumerable<ReportInputChannelModel> Channels { get; }

        public string Name { get; }

        public Color Color { get; }
        public Guid Id { get; }

        public async Task<CalculatedChannel> CalculateCycleChannelMetricAsync(IMetricCalculator calculator, CalculationType type)
        {
            List<CalculatedChannel> results = new();
            // Channels are calculated one after another rather than in parallel, so results keep
            // the channel order.
            foreach (var channel in Channels)
            {
                results.Add(await calculator.CalculateCycleChannelMetricAsync(channel, type));
            }

            return GetAggregateResult(results);
        }

        public async Task<CalculatedValue> CalculateCycleMetricAsync(IMetricCalculator calculator, CalculationType withinCycle, CalculationType betweenCycles)
        {
            List<CalculatedValue> results = new();
            foreach (var channel in Channels)
            {
                results.Add(await calculator.CalculateCycleMetricAsync(channel, withinCycle, betweenCycles));
            }

            // enforce all values have the same unit
            foreach (var result in results.Skip(1))
            {
                // Summing values of different units would be meaningless, so any mismatch aborts
                // the whole aggregate.
                if (!result.Unit.Equals(results.First().Unit))
                {
                    throw new Exception("Units do not match for aggregate metric calculation");
                }
            }

            // N is the smallest count among the channels, because the sum is only backed by that
            // many cycles. With no channels, Min throws.
            return new CalculatedValue(
                GetAggregateResult(results, r => r.Value),
                results.FirstOrDefault()?.Unit ?? SolmeLix.Utils.Units.AU,
                results.Min(r => r.N));
        }

        public async Task<CalculatedChannel> CalculateCyclePointChannelMetricAsync(IMetricCalculator calculator, CalculationType type)
        {
            List<CalculatedChannel> results = new();
            foreach (var channel in Channels)
            {
                results.Add(await calculator.CalculateCyclePointChannelMetricAsync(channel, type));
            }

            // First throws when there are no channels.
            var firstResult = results.First();

            // Unlike the per-cycle path, which truncates, point-wise aggregation demands equal
            // lengths.
            if (results.Skip(1).Any(r => r.Values.Count != firstResult.Values.Count))
            {
                throw new InvalidOperationException("Channels must have the same number of data points to perform comparison");
            }

            return GetAggregateResult(results);
        }

        public async Task<CalculatedValue> CalculateCyclePointMetricAsync(IMetricCalculator calculator, CalculationType withinCycle, CalculationType betweenCycles)
        {
            List<CalculatedValue> results = new();
            foreach (var channel in Channels)
            {
                results.Add(await calculator.CalculateCyclePointMetricAsync(channel, withinCycle, betweenCycles));
            }

            // enforce all values have the same unit
            foreach (var result in results.Skip(1))
            {
                if (!result.Unit.Equals(results.First().Unit))
                {
                    throw new Exception("Units do not match for aggregate metric calculation");
                }
            }

            return new CalculatedValue(
                GetAggregateResult(results, r => r.Value),
                results.FirstOrDefault()?.Unit ?? SolmeLix.Utils.Units.AU,
                results.Min(r => r.N));
        }

        /// <summary>
        /// Sums channels element by element. For example, channels [1, 2, 3] and [10, 20] give [11,
        /// 22], because the output is cut to the shortest channel.
        /// </summary>
        private static CalculatedChannel GetAggregateResult(List<CalculatedChannel> results)
        {
            CalculatedChannel resultSeries = new CalculatedChannel(new List<double>(), results.First().Unit);

            // If one trial had a different number of samples from another, return as many point as the minimum
            for (int i = 0; i < results.Min(r => r.Values.Count); i++)
            {
                // The unit is compared against the first channel's unit, so every channel must
                // share it.
                if (results.Any(r => !r.Unit.Equals(resultSeries.Unit)))
                {
                    throw new Exception("Units do not match for aggregate metric calculation");
                }

                resultSeries.Values.Add(GetAggregateResult(results, r => r.Values[i]));
            }

            return resultSeries;
        }

        private static double GetAggregateResult<T>(IEnumerable<T> results, Func<T, double> getValue)
        {
            return results.Sum(getValue);
        }
    }
}
