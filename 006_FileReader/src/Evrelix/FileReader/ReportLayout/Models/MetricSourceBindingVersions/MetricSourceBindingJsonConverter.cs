/*
 * Picks the versioned JSON model for a MetricSourceBinding: version 1 is deserialized as
 * MetricSourceBindingV1 with the same options, and any other version throws the exception from
 * GetUnknownVersionException.
 */
using FileReader.Json;
using System.Text.Json;

namespace Evrelix.FileReader.ReportLayout.Models.MetricSourceBindingVersions
{
    internal class MetricSourceBindingJsonConverter : VersionedJsonReadConverter<MetricSourceBinding>
    {
        protected override VersionedJsonModel<MetricSourceBinding> GetVersionedModel(ref Utf8JsonReader reader, JsonSerializerOptions options, int modelVersion)
        {
            return modelVersion switch
            {
                1 => JsonSerializer.Deserialize<MetricSourceBindingV1>(ref reader, options),
                _ => throw GetUnknownVersionException(modelVersion),
            };
        }
    }
}
