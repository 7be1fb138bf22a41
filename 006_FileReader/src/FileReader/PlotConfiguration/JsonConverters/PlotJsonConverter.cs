/*
 * Reads a single plot by choosing the model class from the given version number. Version 1 maps to
 * FilePlotV1 and version 2 to FilePlotV2, and any other value throws the exception built by
 * GetUnknownVersionException.
 */
using FileReader.Json;
using FileReader.PlotConfiguration.Models;
using FileReader.PlotConfiguration.Models.PlotVersions;
using System.Text.Json;

namespace FileReader.PlotConfiguration.JsonConverters;

internal class PlotJsonConverter : VersionedJsonReadConverter<FilePlot>
{
    protected override VersionedJsonModel<FilePlot> GetVersionedModel(ref Utf8JsonReader reader, JsonSerializerOptions options, int modelVersion)
    {
        return modelVersion switch
        {
            1 => JsonSerializer.Deserialize<FilePlotV1>(ref reader, options)!,
            2 => JsonSerializer.Deserialize<FilePlotV2>(ref reader, options)!,
            _ => throw GetUnknownVersionException(modelVersion)
        };
    }
}
