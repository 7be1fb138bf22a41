/*
 * Reads a plot configuration JSON object by first peeking at its version number and then
 * deserializing the matching versioned model, which converts itself to the current
 * PlotConfigurationFile. Only version 1 is known, and any other number throws JsonException.
 * Writing is not supported.
 */
using FileReader.Json;
using FileReader.PlotConfiguration.Models;
using FileReader.PlotConfiguration.Models.FileVersions;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace FileReader.PlotConfiguration.JsonConverters;

internal class PlotConfigurationJsonConverter : JsonConverter<PlotConfigurationFile>
{
    private const string V1_VERSION_FIELD_NAME = "FileVersion";

    public override PlotConfigurationFile Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var modelVersion = ReadVersion(ref reader);
        var jsonModel = GetVersionedModel(ref reader, options, modelVersion);
        return jsonModel.ConvertToLatestModelVersion();
    }

    public override void Write(Utf8JsonWriter writer, PlotConfigurationFile value, JsonSerializerOptions options)
    {
        throw new NotSupportedException();
    }

    private static VersionedJsonModel<PlotConfigurationFile> GetVersionedModel(ref Utf8JsonReader reader, JsonSerializerOptions options, int modelVersion)
    {
        return modelVersion switch
        {
            1 => JsonSerializer.Deserialize<PlotConfigurationFileV1>(ref reader, options)!,
            _ => throw GetUnknownVersionException(modelVersion)
        };
    }

    private static JsonException GetUnknownVersionException(int modelVersion)
    {
        return new JsonException($"Unknown model version: '{modelVersion}'");
    }

    private static int ReadVersion(ref Utf8JsonReader reader)
    {
        // Utf8JsonReader is a struct, so this assignment copies its position. Reads on the copy
        // leave the caller's reader at StartObject, so GetVersionedModel deserializes the whole
        // object from its start.
        var readerCopy = reader;

        if (readerCopy.TokenType != JsonTokenType.StartObject)
            throw new JsonException();

        readerCopy.Read();
        if (readerCopy.TokenType != JsonTokenType.PropertyName)
            throw new JsonException();

        var propertyName = readerCopy.GetString() ?? string.Empty;
        // The version must be the first property, under either Version or FileVersion. An object
        // that puts it later fails here even if the value is valid.
        if (propertyName != "Version" && propertyName != V1_VERSION_FIELD_NAME)
            throw new JsonException("Could not read Json: 'Version' or 'FileVersion' is not the first property");

        readerCopy.Read();
        if (readerCopy.TokenType != JsonTokenType.Number)
            throw new JsonException("Could not read Json: Value of 'Version' or 'FileVersion' is not a number");

        return readerCopy.GetInt32();
    }
}
