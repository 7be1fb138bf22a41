using System.Text.Json;
using System.Text.Json.Serialization;
using Evrelix.FileReader.MetricsTable.Models.ColumnVersions;
using FileReader.Json;
using FileReader.MetricsTable.Models;
using FileReader.MetricsTable.Models.ColumnVersions;

namespace FileReader.MetricsTable.JsonConverter
{
    internal class MetricsTableColumnJsonConverter : VersionedJsonReadConverter<FileMetricsTableColumn>
    {
        protected override VersionedJsonModel<FileMetricsTableColumn> GetVersionedModel(
            ref Utf8JsonReader reader,
            JsonSerializerOptions options,
            int modelVersion)
        {
            // Only versions 1 and 2 are accepted; any other version number throws a JsonException.
            switch (modelVersion)
            {
                // Version 1 of FileMetricsTableColumn uses a Label to keep track of which "Type"
                // it is.  Version 2+ use an explicit "Type" property to keep track of the column
                // type and uses a more straightforward Name to determine the display.
                case 1:
                    return JsonSerializer.Deserialize<FileMetricsTableColumnV1>(ref reader, options)!;
                case 2:
                    return JsonSerializer.Deserialize<FileMetricsTableColumnV2>(ref reader, options)!;
                default:
                    throw GetUnknownVersionException(modelVersion);
            }
        }
    }
}
