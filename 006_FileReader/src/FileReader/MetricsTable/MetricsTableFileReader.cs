/*
 * Reads a metrics table JSON file from a path. It builds serializer options with converters for
 * the file, its columns and its rows, passes them to ForwardsCompatibleJsonReader, and returns
 * that reader's result as it is.
 */
using Evrelix.FileReader.Json;
using FileReader.Interface;
using FileReader.MetricsTable.JsonConverter;
using FileReader.MetricsTable.Models;
using System.Text.Json;
namespace FileReader.MetricsTable;

public class MetricsTableFileReader
{
    public IForwardParsedModel<IMetricsTableFile> ReadFile(string filePath)
    {
        JsonSerializerOptions jsonSerializerOptions = new();
        jsonSerializerOptions.Converters.Add(new MetricsTableFileConverter());
        jsonSerializerOptions.Converters.Add(new MetricsTableColumnJsonConverter());
        jsonSerializerOptions.Converters.Add(new MetricsTableRowJsonConverter());

        var reader = new ForwardsCompatibleJsonReader<MetricsTableFile>(filePath, jsonSerializerOptions);
        return reader.Read();
    }
}
