/*
 * Display settings for a band deviation plot: a title and a single metric source binding, tagged
 * with the BandDeviationPlot discriminator so it can be told apart from the other IDisplayData
 * kinds.
 */
namespace Evrelix.FileReader.ReportLayout.Models
{
    public class BandDeviationPlotDisplayData : IDisplayData
    {
        public int Version { get; } = 1;

        public BandDeviationPlotDisplayData(
            DisplayNameTitle title,
            MetricSourceBinding metricSourceBinding)
        {
            Title = title;
            MetricSourceBinding = metricSourceBinding;
        }

        public DisplayDataType Discriminator { get; } = DisplayDataType.BandDeviationPlot;

        public DisplayNameTitle Title { get; }

        public MetricSourceBinding MetricSourceBinding { get; }
    }
}
