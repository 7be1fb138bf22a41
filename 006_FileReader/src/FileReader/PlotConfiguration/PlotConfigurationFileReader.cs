/*
 * Reads a plot configuration file from a path. The new options carry converters for the file,
 * single plots and stacked plots, so nested plots are also read by version.
 * ForwardsCompatibleJsonReader reads the file and wraps the result.
 */
using Evrelix.FileReader.Json;
using FileReader.Interface;
using FileReader.PlotConfiguration.JsonConverters;
using FileReader.PlotConfiguration.Models;
using System.Text.Json;
namespace FileReader.PlotConfiguration;

public class PlotConfigurationFileReader
{
    public IForwardParsedModel<IPlotConfigurationFile> ReadFile(string filePath)
    {
        JsonSerializerOptions jsonSerializerOptions = new();
        jsonSerializerOptions.Converters.Add(new PlotConfigurationJsonConverter());
        jsonSerializerOptions.Converters.Add(new PlotJsonConverter());
        jsonSerializerOptions.Converters.Add(new StackedPlotJsonConverter());

        var reader = new ForwardsCompatibleJsonReader<PlotConfigurationFile>(filePath, jsonSerializerOptions);
        return reader.Read();
    }
}
