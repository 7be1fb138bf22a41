/*
 * Reads a versioned event marker pair by mapping its version number to a model class and
 * deserializing the reader into it. Only version 1 is handled, as FileEventMarkerPairV1. Any other
 * number throws the base class's unknown-version exception.
 */
using System.Text.Json;
using FileReader.EventMarker.Models;
using FileReader.EventMarker.Models.MarkerPairVersions;
using FileReader.Json;

namespace FileReader.EventMarker.JsonConverters;

internal class EventMarkerPairJsonConverter : VersionedJsonReadConverter<FileEventMarkerPair>
{
    protected override VersionedJsonModel<FileEventMarkerPair> GetVersionedModel(
        ref Utf8JsonReader reader, JsonSerializerOptions options, int modelVersion)
    {
        switch (modelVersion)
        {
            case 1:
                // Create a V1 model and convert it to the latest model
                return JsonSerializer.Deserialize<FileEventMarkerPairV1>(ref reader, options)!;
            default:
                throw GetUnknownVersionException(modelVersion);
        }
    }
}
