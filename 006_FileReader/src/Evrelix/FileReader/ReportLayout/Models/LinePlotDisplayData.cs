/*
 * Display settings for a line plot, tagged LinePlot: a title, any number of metric source bindings
 * and a single CalculationType, all fixed in the constructor.
 */
using Evrelix.FileReader.ReportLayout.Enums;

namespace Evrelix.FileReader.ReportLayout.Models
{
    public class LinePlotDisplayData : IDisplayData
    {
        public int Version { get; } = 1;

        public LinePlotDisplayData(
            DisplayNameTitle title,
            IReadOnlyList<MetricSourceBinding> metricSourceBindings,
            CalculationType calculationType)
        {
            Title = title;
            MetricSourceBindings = metricSourceBindings;
            CalculationType = calculationType;
        }

        public DisplayDataType Discriminator { get; } = DisplayDataType.LinePlot;

        public DisplayNameTitle Title { get; }

        public IReadOnlyList<MetricSourceBinding> MetricSourceBindings { get; }

        public CalculationType CalculationType { get; }
    }

}
