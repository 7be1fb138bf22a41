/*
 * Chooses how to deserialize GeneratedReportData from its model version. Version 1 maps to
 * GeneratedReportV1, and any other version throws the exception built by
 * GetUnknownVersionException.
 */
using FileReader.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evrelix.FileReader.ReportLayout.Input.AnalyticsChannels
{
    internal class GeneratedReportJsonConverter : VersionedJsonReadConverter<GeneratedReportData>
    {
        protected override VersionedJsonModel<GeneratedReportData> GetVersionedModel(
            ref Utf8JsonReader reader,
            JsonSerializerOptions options,
            int modelVersion)
        {
            // The same options are passed on, so any converters they hold are also used for the
            // nested properties.
            return modelVersion switch
            {
                1 => JsonSerializer.Deserialize<GeneratedReportV1>(ref reader, options),
                _ => throw GetUnknownVersionException(modelVersion)
            };
        }
    }
}
