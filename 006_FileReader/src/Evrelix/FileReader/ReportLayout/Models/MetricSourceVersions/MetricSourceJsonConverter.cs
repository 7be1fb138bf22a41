/*
 * Reads a metric source from JSON by model version and type discriminator. For version 1 the
 * discriminator, cast to MetricSourceType, picks the single-channel, comparison or aggregate DTO,
 * which is deserialized with the same options.
 */
using Evrelix.FileReader.ReportLayout.Models.MetricSourceVersions.AggregateVersions;
using Evrelix.FileReader.ReportLayout.Models.MetricSourceVersions.SingleChannelVersions;
using Evrelix.FileReader.ReportLayout.Models.MetricSourceVersions.TwoChannelComparisonVersions;
using FileReader.Json;
using System;
using System.Text.Json;

namespace Evrelix.FileReader.ReportLayout.Models.MetricSourceVersions;

internal class MetricSourceJsonConverter : VersionedPolymorphicJsonConverter<IMetricSource>
{
    protected override VersionedPolymorphicJsonModel<IMetricSource> GetVersionedModel(ref Utf8JsonReader reader, JsonSerializerOptions options, int modelVersion, int discriminator)
    {
        // The cast has no range check; an unknown value skips every case and falls through to the
        // throw.
        var type = (MetricSourceType)discriminator;

        switch (modelVersion)
        {
            case 1:
            {
                switch (type)
                {
                    case MetricSourceType.SingleChannel: return JsonSerializer.Deserialize<SingleChannelMetricSourceV1>(ref reader, options);
                    case MetricSourceType.Comparison: return JsonSerializer.Deserialize<ComparisonMetricSourceV1>(ref reader, options);
                    case MetricSourceType.Aggregate: return JsonSerializer.Deserialize<AggregateMetricSourceV1>(ref reader, options);
                }
                break;
            }
        }

        // Covers both a version other than 1 and a version 1 type with no case, for example
        // version 2 of a single-channel source.
        throw GetUnknownVersionException(modelVersion, discriminator);
    }
}
