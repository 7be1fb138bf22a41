/*
 * Reads a GroupSelector by model version, mapping version 1 to GroupSelectorV1. That model carries
 * an optional group Guid and a list of region start and end pairs.
 */
using Evrelix.FileReader.ReportLayout.Input.GroupSelectors;
using FileReader.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evrelix.FileReader.ReportLayout.Input.TimeFilters
{
    internal class GroupSelectorJsonConverter : VersionedJsonReadConverter<GroupSelector>
    {
        protected override VersionedJsonModel<GroupSelector> GetVersionedModel(
            ref Utf8JsonReader reader,
            JsonSerializerOptions options,
            int modelVersion)
        {
            // Other versions throw.
            return modelVersion switch
            {
                1 => JsonSerializer.Deserialize<GroupSelectorV1>(ref reader, options),
                _ => throw GetUnknownVersionException(modelVersion)
            };
        }
    }
}
