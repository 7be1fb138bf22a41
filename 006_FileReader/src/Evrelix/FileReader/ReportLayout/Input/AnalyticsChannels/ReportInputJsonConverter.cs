/*
 * Maps a ReportInput model version to its versioned model. Version 1 is ReportInputV1, which
 * yields the page list and notes, and any other version throws.
 */
using FileReader.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evrelix.FileReader.ReportLayout.Input.AnalyticsChannels
{
    internal class ReportInputJsonConverter : VersionedJsonReadConverter<ReportInput>
    {
        protected override VersionedJsonModel<ReportInput> GetVersionedModel(
            ref Utf8JsonReader reader,
            JsonSerializerOptions options,
            int modelVersion)
        {
            // Add an arm for each new version; the discard arm must stay last.
            return modelVersion switch
            {
                1 => JsonSerializer.Deserialize<ReportInputV1>(ref reader, options),
                _ => throw GetUnknownVersionException(modelVersion)
            };
        }
    }
}
