/*
 * Picks the versioned model for a MetricCalculator from the model version passed in. Version 1
 * becomes MetricCalculatorV1, which holds the cycle and cycle-point metric lists.
 */
using Evrelix.FileReader.ReportLayout.Metrics;
using FileReader.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evrelix.FileReader.ReportLayout.Input.AnalyticsChannels
{
    internal class MetricCalculatorJsonConverter : VersionedJsonReadConverter<MetricCalculator>
    {
        protected override VersionedJsonModel<MetricCalculator> GetVersionedModel(
            ref Utf8JsonReader reader,
            JsonSerializerOptions options,
            int modelVersion)
        {
            // Unknown versions, such as 2, throw instead of returning a model.
            return modelVersion switch
            {
                1 => JsonSerializer.Deserialize<MetricCalculatorV1>(ref reader, options),
                _ => throw GetUnknownVersionException(modelVersion)
            };
        }
    }
}
