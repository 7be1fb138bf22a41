/*
 * Reads a versioned event marker by mapping its version number to the matching model class and
 * deserializing the same reader into it, which yields a VersionedJsonModel of FileEventMarker.
 */
using System.Text.Json;
using FileReader.EventMarker.Models;
using FileReader.EventMarker.Models.MarkerVersions;
using FileReader.Json;

namespace FileReader.EventMarker.JsonConverters;

internal class EventMarkerJsonConverter : VersionedJsonReadConverter<FileEventMarker>
{
    protected override VersionedJsonModel<FileEventMarker> GetVersionedModel(
        ref Utf8JsonReader reader, JsonSerializerOptions options, int modelVersion)
    {
        switch (modelVersion)
        {
            case 1:
                // Create a V1 model and convert it to the latest model
                return JsonSerializer.Deserialize<FileEventMarkerV1>(ref reader, options)!;
            case 2:
                return JsonSerializer.Deserialize<FileEventMarkerV2>(ref reader, options)!;
            case 3:
                return JsonSerializer.Deserialize<FileEventMarkerV3>(ref reader, options)!;
            case 4:
                return JsonSerializer.Deserialize<FileEventMarkerV4>(ref reader, options)!;
            case 5:
                return JsonSerializer.Deserialize<FileEventMarkerV5>(ref reader, options)!;
            // Versions outside 1 to 5, such as 0 or 6, land here and throw the base class's
            // unknown-version exception.
            default:
                throw GetUnknownVersionException(modelVersion);
        }
    }
}
