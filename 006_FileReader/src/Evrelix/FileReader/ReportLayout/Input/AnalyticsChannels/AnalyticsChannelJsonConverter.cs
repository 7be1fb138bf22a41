/*
 * Reads an AnalyticsChannel from JSON by version. The converter receives the model version and
 * deserializes the matching versioned model, which then turns itself into an AnalyticsChannel
 * through ConvertToLatestModelVersion.
 */
using FileReader.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evrelix.FileReader.ReportLayout.Input.AnalyticsChannels
{
    internal class AnalyticsChannelJsonConverter : VersionedJsonReadConverter<AnalyticsChannel>
    {
        protected override VersionedJsonModel<AnalyticsChannel> GetVersionedModel(
            ref Utf8JsonReader reader,
            JsonSerializerOptions options,
            int modelVersion)
        {
            // Only version 1 is known here; any other number throws.
            return modelVersion switch
            {
                1 => JsonSerializer.Deserialize<AnalyticsChannelV1>(ref reader, options),
                _ => throw GetUnknownVersionException(modelVersion)
            };
        }
    }
}
