using System;
using System.Threading.Tasks;
using Plot_and_Store.Service.Analytics;
using System.Windows.Media;

namespace Plot_and_Store.Model.Analytics.Metric
{
    /// <summary>
    /// Represents a source of metric calculations
    /// </summary>
    public interface IMetricSource
    {
        /// <summary>
        /// Every implementation in this set assigns Id once at construction.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Null when no name can be derived.
        /// </summary>
        string? Name { get; }

        /// <summary>
        /// Default color; a binding may override it.
        /// </summary>
        Color Color { get; }

        /// <summary>
        /// Calculates a chart with a single point per cycle
        /// </summary>
        /// <remarks>
        /// Mean amplitude per cycle
        /// </remarks>
        Task<CalculatedChannel> CalculateCycleChannelMetricAsync(IMetricCalculator calculator, CalculationType type);

        /// <summary>
        /// Calculates a single point for a collection
        /// </summary>
        /// <remarks>
        /// Maximum within-cycle mean amplitude
        /// </remarks>
        Task<CalculatedValue> CalculateCycleMetricAsync(IMetricCalculator calculator, CalculationType withinCycle, CalculationType betweenCycles);

        /// <summary>
        /// Calculates a metric at each sample, across each cycle at that sample index
        /// </summary>
        /// <remarks>
        /// Average amplitude at each point in the cycle
        /// </remarks>
        Task<CalculatedChannel> CalculateCyclePointChannelMetricAsync(IMetricCalculator calculator, CalculationType type);

        /// <summary>
        /// Calculates a metric value at each sample, across each cycle at that sample index
        /// </summary>
        /// <remarks>
        /// Mean value across cycles at each point in the cycle
        /// </remarks>
        Task<CalculatedValue> CalculateCyclePointMetricAsync(IMetricCalculator calculator, CalculationType withinCycle, CalculationType betweenCycles);
    }
}
