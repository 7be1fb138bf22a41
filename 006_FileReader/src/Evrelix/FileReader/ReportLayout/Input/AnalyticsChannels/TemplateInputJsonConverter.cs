/*
 * Deserializes TemplateInput by model version, reading version 1 as TemplateInputV1. Its
 * ConvertToLatestModelVersion passes six properties to the TemplateInput constructor, which throws
 * when GlobalInput is null.
 */
using FileReader.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evrelix.FileReader.ReportLayout.Input.AnalyticsChannels
{
    internal class TemplateInputJsonConverter : VersionedJsonReadConverter<TemplateInput>
    {
        protected override VersionedJsonModel<TemplateInput> GetVersionedModel(
            ref Utf8JsonReader reader,
            JsonSerializerOptions options,
            int modelVersion)
        {
            return modelVersion switch
            {
                1 => JsonSerializer.Deserialize<TemplateInputV1>(ref reader, options),
                _ => throw GetUnknownVersionException(modelVersion)
            };
        }
    }
}
