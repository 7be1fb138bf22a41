/*
 * Display settings for a bar chart comparing two metric sources, tagged ComparisonBarChart. It
 * keeps a title, two separate metric source bindings rather than a list, and a single
 * SingleValueMetricSetting next to them.
 */
using Evrelix.FileReader.ReportLayout.Enums;

namespace Evrelix.FileReader.ReportLayout.Models
{
    public class ComparisonBarChartDisplayData : IDisplayData
    {
        public int Version { get; } = 1;

        public ComparisonBarChartDisplayData(
            DisplayNameTitle title,
            MetricSourceBinding metricSourceBinding1,
            MetricSourceBinding metricSourceBinding2,
            SingleValueMetricSetting singleValueMetricSetting)
        {
            Title = title;
            // Argument order is kept: the first binding is exposed as MetricSourceBinding1, the
            // second as MetricSourceBinding2.
            MetricSourceBinding1 = metricSourceBinding1;
            MetricSourceBinding2 = metricSourceBinding2;
            SingleValueMetricSetting = singleValueMetricSetting;
        }

        public DisplayDataType Discriminator { get; } = DisplayDataType.ComparisonBarChart;

        public DisplayNameTitle Title { get; }

        public MetricSourceBinding MetricSourceBinding1 { get; }

        public MetricSourceBinding MetricSourceBinding2 { get; }
        
        public SingleValueMetricSetting SingleValueMetricSetting { get; }
    }
}
