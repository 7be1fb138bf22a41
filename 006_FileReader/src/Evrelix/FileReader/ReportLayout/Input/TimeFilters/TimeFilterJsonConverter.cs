/*
 * Reads an ITimeFilter whose concrete type depends on both the model version and an integer
 * discriminator. This lets a single ITimeFilter value be read as either TimeSpanFilterV1 or
 * RepsFilterV1.
 */
using Evrelix.FileReader.ReportLayout.Models.MetricSourceVersions.SingleChannelVersions;
using Evrelix.FileReader.ReportLayout.Models.MetricSourceVersions.TwoChannelComparisonVersions;
using FileReader.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evrelix.FileReader.ReportLayout.Input.TimeFilters
{
    internal class TimeFilterJsonConverter : VersionedPolymorphicJsonConverter<ITimeFilter>
    {
        protected override VersionedPolymorphicJsonModel<ITimeFilter> GetVersionedModel(
            ref Utf8JsonReader reader,
            JsonSerializerOptions options,
            int modelVersion,
            int discriminator)
        {
            // The discriminator is cast to TimeFilterType without a range check. Any pair that
            // matches no arm throws, such as version 1 with an unlisted discriminator or version 2
            // with any discriminator.
            return (modelVersion, (TimeFilterType)discriminator) switch
            {
                (1, TimeFilterType.TimeSpanFilter) => JsonSerializer.Deserialize<TimeSpanFilterV1>(ref reader, options),
                (1, TimeFilterType.RepsFilter) => JsonSerializer.Deserialize<RepsFilterV1>(ref reader, options),
                _ => throw GetUnknownVersionException(modelVersion, discriminator)
            };
        }
    }
}
