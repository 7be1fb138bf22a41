/*
 * Settable version-1 JSON shape of a metric source binding; its parameterless constructor lets
 * JsonSerializer fill it, and ConvertToLatestModelVersion copies both fields into an immutable
 * MetricSourceBinding.
 */
using FileReader.Json;

namespace Evrelix.FileReader.ReportLayout.Models.MetricSourceBindingVersions
{
    public class MetricSourceBindingV1 : VersionedJsonModel<MetricSourceBinding>
    {
        public MetricSourceBindingV1() : base(version: 1)
        { }

        public Guid MetricSourceId { get; set; }

        public int? ColorOverride { get; set; }

        internal override MetricSourceBinding ConvertToLatestModelVersion()
        {
            return new MetricSourceBinding(MetricSourceId, ColorOverride);
        }
    }
}
