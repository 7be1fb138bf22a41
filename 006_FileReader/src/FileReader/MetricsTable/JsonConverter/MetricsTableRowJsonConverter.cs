/*
 * Chooses the row model for the detected version and converts it to FileMetricsTableRow; the base
 * converter has already read the version from a copy of the reader, so deserialization starts at
 * StartObject.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using FileReader.Json;
using FileReader.MetricsTable.Models;
using FileReader.MetricsTable.Models.RowVersions;

namespace FileReader.MetricsTable.JsonConverter
{
    internal class MetricsTableRowJsonConverter : VersionedJsonReadConverter<FileMetricsTableRow>
    {
        protected override VersionedJsonModel<FileMetricsTableRow> GetVersionedModel(
            ref Utf8JsonReader reader,
            JsonSerializerOptions options,
            int modelVersion)
        {
            switch (modelVersion)
            {
                case 1:
                    return JsonSerializer.Deserialize<FileMetricsTableRowV1>(ref reader, options)!;
                default:
                    // Any version other than 1 throws a JsonException.
                    throw GetUnknownVersionException(modelVersion);
            }
        }
    }
}
