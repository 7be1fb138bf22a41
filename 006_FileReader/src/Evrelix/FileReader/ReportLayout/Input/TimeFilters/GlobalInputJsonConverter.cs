/*
 * Reads GlobalInput by model version. Version 1 is deserialized as GlobalInputV1, which holds the
 * optional threshold and the region selector, and any other version throws.
 */
using Evrelix.FileReader.ReportLayout.Input.GroupSelectors;
using FileReader.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evrelix.FileReader.ReportLayout.Input.TimeFilters
{
    internal class GlobalInputJsonConverter : VersionedJsonReadConverter<GlobalInput>
    {
        protected override VersionedJsonModel<GlobalInput> GetVersionedModel(
            ref Utf8JsonReader reader,
            JsonSerializerOptions options,
            int modelVersion)
        {
            // The nested RegionSelector is read through the same options, so a GroupSelector
            // converter applies if the options include one.
            return modelVersion switch
            {
                1 => JsonSerializer.Deserialize<GlobalInputV1>(ref reader, options),
                _ => throw GetUnknownVersionException(modelVersion)
            };
        }
    }
}
