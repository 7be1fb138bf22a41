using Evrelix.FileReader.Json;
using FileReader.EventMarker.JsonConverters;
using FileReader.EventMarker.Models;
using FileReader.Interface;
using System.Text.Json;
namespace FileReader.EventMarker;

public class EventMarkerFileReader
{
    /// <summary>
    /// The file, marker, pair, group and tag converters are all needed, because each level of the
    /// file carries its own version.
    /// </summary>
    public IForwardParsedModel<IEventMarkerFile> ReadFile(string filePath)
    {
        JsonSerializerOptions jsonSerializerOptions = new();
        jsonSerializerOptions.Converters.Add(new EventMarkerFileConverter());
        jsonSerializerOptions.Converters.Add(new EventMarkerJsonConverter());
        jsonSerializerOptions.Converters.Add(new EventMarkerPairJsonConverter());
        jsonSerializerOptions.Converters.Add(new EventMarkerGroupJsonConverter());
        jsonSerializerOptions.Converters.Add(new EventMarkerTagJsonConverter());

        var reader = new ForwardsCompatibleJsonReader<EventMarkerFile>(filePath, jsonSerializerOptions);
        return reader.Read();
    }
}
