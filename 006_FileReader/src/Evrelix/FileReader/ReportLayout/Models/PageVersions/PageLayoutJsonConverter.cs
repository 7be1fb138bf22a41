/*
 * Chooses the versioned JSON model for a PageLayout: version 1 is read as PageLayoutV1 with the
 * same options, so its nested channels, sources and displays go through the other registered
 * converters; any other version throws.
 */
using FileReader.Json;
using System.Text.Json;

namespace Evrelix.FileReader.ReportLayout.Models.PageVersions
{
    internal class PageLayoutJsonConverter : VersionedJsonReadConverter<PageLayout>
    {
        protected override VersionedJsonModel<PageLayout> GetVersionedModel(ref Utf8JsonReader reader, JsonSerializerOptions options, int modelVersion)
        {
            return modelVersion switch
            {
                1 => JsonSerializer.Deserialize<PageLayoutV1>(ref reader, options),
                _ => throw GetUnknownVersionException(modelVersion),
            };
        }
    }
}
