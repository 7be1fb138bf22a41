/*
 * Adapts a single report channel to the metric-source interface, so it can be used wherever
 * aggregate or comparison sources are expected. Each of the four calculation methods passes the
 * stored channel and its arguments straight to the given calculator and returns the result
 * unchanged. The color and a fresh Guid are fixed at construction, while the name is read live
 * from the channel.
 */
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Service.Analytics;
using Signals;
using static Signals.Features.CyclicDomain;
using System;
using System.Threading.Tasks;
using System.Windows.Media;

namespace Plot_and_Store.Model.Analytics.Metric
{
    /// <summary>
    /// Calculations for a metric source consisting of a single channel
    /// </summary>
    /// <remarks>
    /// This attaches the user-provided color to each calculation, and passes calls to its single child <see cref="ReportInputChannelModel"/>
    /// </remarks>
    public class SingleChannelMetricSource : IMetricSource
    {
        public SingleChannelMetricSource(Color color, ReportInputChannelModel channel)
        {
            Color = color;
            Channel = channel;
            // The Guid is new for each instance, so two sources built on the same channel have
            // different Ids.
            Id = Guid.NewGuid();
        }

        public ReportInputChannelModel Channel { get; }

        /// <summary>
        /// The name is not stored here. Changing the channel's NameOverride or its linked sensor
        /// therefore changes this source's name as well.
        /// </summary>
        public string? Name => Channel.Name;

        public Color Color { get; }

        public Guid Id { get; }

        public async Task<CalculatedChannel> CalculateCycleChannelMetricAsync(IMetricCalculator calculator, CalculationType type)
        {
            return await calculator.CalculateCycleChannelMetricAsync(Channel, type);
        }

        public async Task<CalculatedValue> CalculateCycleMetricAsync(IMetricCalculator calculator, CalculationType withinCycle, CalculationType betweenCycles)
        {
            return await calculator.CalculateCycleMetricAsync(Channel, withinCycle, betweenCycles);
        }

        public async Task<CalculatedChannel> CalculateCyclePointChannelMetricAsync(IMetricCalculator calculator, CalculationType type)
        {
            return await calculator.CalculateCyclePointChannelMetricAsync(Channel, type);
        }

        public async Task<CalculatedValue> CalculateCyclePointMetricAsync(IMetricCalculator calculator, CalculationType withinCycle, CalculationType betweenCycles)
        {
            return await calculator.CalculateCyclePointMetricAsync(Channel, withinCycle, betweenCycles);
        }
    }
}
