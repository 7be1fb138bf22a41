/*
 * Chooses the JSON model for an ITableColumn from both its version and its discriminator. Version
 * 1 with Name reads NameTableColumnV1 and version 1 with Calculated reads CalculatedTableColumnV1;
 * any other pair, such as version 2 or an unknown discriminator, throws the exception from
 * GetUnknownVersionException.
 */
using FileReader.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evrelix.FileReader.ReportLayout.Models.TableColumnVersions
{
    internal class TableColumnJsonConverter : VersionedPolymorphicJsonConverter<ITableColumn>
    {
        protected override VersionedPolymorphicJsonModel<ITableColumn> GetVersionedModel(ref Utf8JsonReader reader, JsonSerializerOptions options, int modelVersion, int discriminator)
        {
            return (modelVersion, (TableColumnType)discriminator) switch
            {
                (1, TableColumnType.Name) => JsonSerializer.Deserialize<NameColumnVersions.NameTableColumnV1>(ref reader, options),
                (1, TableColumnType.Calculated) => JsonSerializer.Deserialize<CalculatedColumnVersions.CalculatedTableColumnV1>(ref reader, options),
                _ => throw GetUnknownVersionException(modelVersion, discriminator),
            };
        }
    }
}
