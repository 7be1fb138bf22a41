/*
 * Reads a versioned event marker group by mapping its version number to a model class and
 * deserializing the reader into it. Only version 1 is handled, as FileEventMarkerGroupV1. Any
 * other number throws the base class's unknown-version exception.
 */
using System.Text.Json;
using FileReader.EventMarker.Models;
using FileReader.EventMarker.Models.MarkerGroupVersions;
using FileReader.Json;

namespace FileReader.EventMarker.JsonConverters;

internal class EventMarkerGroupJsonConverter : VersionedJsonReadConverter<FileEventMarkerGroup>
{
    protected override VersionedJsonModel<FileEventMarkerGroup> GetVersionedModel(
        ref Utf8JsonReader reader, JsonSerializerOptions options, int modelVersion)
    {
        switch (modelVersion)
        {
            case 1:
                // Create a V1 model and convert it to the latest model
                return JsonSerializer.Deserialize<FileEventMarkerGroupV1>(ref reader, options)!;
            default:
                throw GetUnknownVersionException(modelVersion);
        }
    }
}
