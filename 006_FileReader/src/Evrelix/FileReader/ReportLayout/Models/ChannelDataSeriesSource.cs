/*
 * Data series source that carries only a SingleValueMetricSetting, set once in the constructor; it
 * is one of the IDataSeriesSource kinds a bar chart can reference.
 */
namespace Evrelix.FileReader.ReportLayout.Models
{
    public class ChannelDataSeriesSource : IDataSeriesSource
    {
        public int Version { get; } = 1;

        public ChannelDataSeriesSource(SingleValueMetricSetting metricSetting)
        {
            MetricSetting = metricSetting;
        }
        public DataSeriesSourceType Discriminator { get; }

        public SingleValueMetricSetting MetricSetting { get; }
    }
}
