/*
 * Display settings for a bar chart, tagged BarChart: a title, several metric source bindings, an
 * IDataSeriesSource such as CycleDataSeriesSource or ChannelDataSeriesSource, and flags for
 * showing the x axis and the legend.
 */
namespace Evrelix.FileReader.ReportLayout.Models
{
    public class BarChartDisplayData : IDisplayData
    {
        public int Version { get; } = 1;

        public BarChartDisplayData(
            DisplayNameTitle title,
            IReadOnlyList<MetricSourceBinding> metricSourceBindings,
            IDataSeriesSource dataSeriesSource,
            bool showXAxis,
            bool showLegend)
        {
            Title = title;
            // The list is stored as given; IReadOnlyList only limits this class's view, and the
            // caller can still change the underlying list.
            MetricSourceBindings = metricSourceBindings;
            DataSeriesSource = dataSeriesSource;
            ShowXAxis = showXAxis;
            ShowLegend = showLegend;
        }

        public DisplayDataType Discriminator { get; } = DisplayDataType.BarChart;

        public DisplayNameTitle Title { get; }

        public IReadOnlyList<MetricSourceBinding> MetricSourceBindings { get; }

        public IDataSeriesSource DataSeriesSource { get; }

        public bool ShowXAxis { get; }

        public bool ShowLegend { get; }
    }
}
