/*
 * Display settings for a donut chart, tagged Donut: a title, a list of metric source bindings and
 * one SingleValueMetricSetting.
 */
using Evrelix.FileReader.ReportLayout.Enums;

namespace Evrelix.FileReader.ReportLayout.Models
{
    public class DonutDisplayData : IDisplayData
    {
        public int Version { get; } = 1;

        public DonutDisplayData(DisplayNameTitle title, IReadOnlyList<MetricSourceBinding> metricSourceBinding, SingleValueMetricSetting metricSetting)
        {
            Title = title;
            // The list passed in is kept by reference, so the chart sees later changes the caller
            // makes to it.
            MetricSourceBindings = metricSourceBinding;
            MetricSetting = metricSetting;
        }

        public DisplayDataType Discriminator { get; } = DisplayDataType.Donut;

        public DisplayNameTitle Title { get; }

        public IReadOnlyList<MetricSourceBinding> MetricSourceBindings { get; }

        public SingleValueMetricSetting MetricSetting { get; }
    }
}
