using FileReader.EventMarker.Models;
using FileReader.EventMarker.Models.FileVersions;
using FileReader.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace FileReader.EventMarker.JsonConverters;

/// <summary>
/// Reads from event marker JSON formatted streams, handles version upgrades
/// </summary>
internal class EventMarkerFileConverter : JsonConverter<EventMarkerFile>
{
    /// <summary>
    /// Version 1 files name the version field "FileVersion"; all later versions use "Version".
    /// </summary>
    private const string V1_VERSION_FIELD_NAME = "FileVersion";

    /// <summary>
    /// Every file version is upgraded to the latest model before it is returned, so callers never
    /// see the older shapes.
    /// </summary>
    public override EventMarkerFile? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // The version is peeked first so the whole object can then be deserialized as the matching
        // versioned model.
        var modelVersion = ReadVersion(ref reader);
        var versionedModel = GetVersionedModel(ref reader, options, modelVersion);

        return versionedModel.ConvertToLatestModelVersion();
    }
    
    /// <summary>
    /// Deserializes the event marker JSON file as the model of the given version
    /// </summary>
    private static VersionedJsonModel<EventMarkerFile> GetVersionedModel(
        ref Utf8JsonReader reader, JsonSerializerOptions options, int modelVersion)
    {
        // Each case must match the VERSION constant of its model class. A version with no case
        // here fails the whole read with a JsonException.
        switch (modelVersion)
        {
            case 1:
                // Create a V1 model and convert it to the latest model
                return JsonSerializer.Deserialize<EventMarkerFileV1>(ref reader, options)!;
            case 2:
                // Create a V2 model and convert it to the latest model
                return JsonSerializer.Deserialize<EventMarkerFileV2>(ref reader, options)!;
            case 3:
                // Create a V3 model and convert it to the latest model
                return JsonSerializer.Deserialize<EventMarkerFileV3>(ref reader, options)!;
            case 4:
                // Create a V4 model and convert it to the latest model
                return JsonSerializer.Deserialize<EventMarkerFileV4>(ref reader, options)!;
            case 5:
                // Create a V5 model and convert it to the latest model
                return JsonSerializer.Deserialize<EventMarkerFileV5>(ref reader, options)!;
            case 6:
                // Create a V6 model and convert it to the latest model
                return JsonSerializer.Deserialize<EventMarkerFileV6>(ref reader, options)!;
            default:
                throw GetUnknownVersionException(modelVersion);
        }
    }
    
    private static JsonException GetUnknownVersionException(int modelVersion)
    {
        return new JsonException($"Unknown model version: '{modelVersion}'");
    }

    private static int ReadVersion(ref Utf8JsonReader reader)
    {
        // Utf8JsonReader is a struct, so this copy advances on its own and the caller's reader
        // stays on StartObject for the full deserialization that follows.
        var readerCopy = reader;
        
        if (readerCopy.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException();
        }

        readerCopy.Read();
        if (readerCopy.TokenType != JsonTokenType.PropertyName)
        {
            throw new JsonException();
        }

        var propertyName = readerCopy.GetString() ?? string.Empty;
        // The version must be the first property in the object. A file that puts it anywhere else
        // is rejected even if it is otherwise valid.
        if (propertyName is not "Version" and not V1_VERSION_FIELD_NAME)
        {
            throw new JsonException("Could not read Json: 'Version' or 'FileVersion' is not the first property");
        }

        readerCopy.Read();
        if (readerCopy.TokenType != JsonTokenType.Number)
        {
            throw new JsonException("Could not read Json: Value of 'Version' or 'FileVersion' is not a number");
        }

        // GetInt32 throws if the number has a fraction or does not fit in an int.
        return readerCopy.GetInt32();
    }

    /// <summary>
    /// This converter only reads; writing an EventMarkerFile through it always throws.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, EventMarkerFile value, JsonSerializerOptions options)
    {
        throw new NotSupportedException();
    }
}
