/*
 * Display settings for a timeline bar chart, tagged TimelineBarChart: a title, a list of metric
 * source bindings and a flag to show the legend, all fixed in the constructor.
 */
namespace Evrelix.FileReader.ReportLayout.Models
{
    public class TimelineBarChartDisplayData : IDisplayData
    {
        public int Version { get; } = 1;

        public TimelineBarChartDisplayData(DisplayNameTitle title, IReadOnlyList<MetricSourceBinding> metricSourceBinding, bool showLegend)
        {
            Title = title;
            MetricSourceBindings = metricSourceBinding;
            ShowLegend = showLegend;
        }

        public DisplayDataType Discriminator { get; } = DisplayDataType.TimelineBarChart;

        public DisplayNameTitle Title { get; }

        public IReadOnlyList<MetricSourceBinding> MetricSourceBindings { get; }

        public bool ShowLegend { get; }
    }
}
