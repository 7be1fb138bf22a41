/*
 * Reads a stacked plot. Version 1 deserializes FileStackedPlotV1, and any other version throws the
 * exception from GetUnknownVersionException; conversion to the current model is left to the
 * versioned class.
 */
using FileReader.Json;
using FileReader.PlotConfiguration.Models;
using FileReader.PlotConfiguration.Models.StackedPlotVersions;
using System.Text.Json;

namespace FileReader.PlotConfiguration.JsonConverters;

internal class StackedPlotJsonConverter : VersionedJsonReadConverter<FileStackedPlot>
{
    protected override VersionedJsonModel<FileStackedPlot> GetVersionedModel(ref Utf8JsonReader reader, JsonSerializerOptions options, int modelVersion)
    {
        return modelVersion switch
        {
            1 => JsonSerializer.Deserialize<FileStackedPlotV1>(ref reader, options)!,
            _ => throw GetUnknownVersionException(modelVersion)
        };
    }
}
