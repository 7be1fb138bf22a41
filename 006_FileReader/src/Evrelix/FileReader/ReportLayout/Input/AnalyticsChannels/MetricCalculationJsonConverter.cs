/*
 * Deserializes a MetricCalculation by model version. Version 1 is read as MetricCalculationV1,
 * whose ConvertToLatestModelVersion builds the MetricCalculation from its channel id, calculation
 * type, data and unit.
 */
using Evrelix.FileReader.ReportLayout.Metrics;
using FileReader.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evrelix.FileReader.ReportLayout.Input.AnalyticsChannels
{
    internal class MetricCalculationJsonConverter : VersionedJsonReadConverter<MetricCalculation>
    {
        protected override VersionedJsonModel<MetricCalculation> GetVersionedModel(
            ref Utf8JsonReader reader,
            JsonSerializerOptions options,
            int modelVersion)
        {
            // Any version other than 1 throws.
            return modelVersion switch
            {
                1 => JsonSerializer.Deserialize<MetricCalculationV1>(ref reader, options),
                _ => throw GetUnknownVersionException(modelVersion)
            };
        }
    }
}
