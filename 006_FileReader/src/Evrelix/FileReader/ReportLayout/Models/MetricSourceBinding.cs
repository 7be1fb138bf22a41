/*
 * Links a display to a metric source by its Guid, with a nullable int color override; passing null
 * leaves ColorOverride unset.
 */
namespace Evrelix.FileReader.ReportLayout.Models
{
    public class MetricSourceBinding
    {
        public int Version { get; } = 1;

        public MetricSourceBinding(Guid metricSourceId, int? colorOverride)
        {
            MetricSourceId = metricSourceId;
            ColorOverride = colorOverride;
        }

        public Guid MetricSourceId { get; }

        public int? ColorOverride { get; }
    }
}
