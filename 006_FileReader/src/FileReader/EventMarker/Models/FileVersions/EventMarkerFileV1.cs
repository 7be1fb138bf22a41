using FileReader.Json;

namespace FileReader.EventMarker.Models.FileVersions;

/// <summary>
/// Version 1 of EventMarkerFile, whose version field is named "FileVersion"
/// Holds event markers only
/// </summary>
public class EventMarkerFileV1 : VersionedJsonModel<EventMarkerFile>
{
    private const int VERSION = 1;

    public List<FileEventMarker> EventMarkers { get; set; } = [];

    public EventMarkerFileV1()
        : base(VERSION)
    {
    }

    /// <summary>
    /// Version 1 has no pairs, so the upgrade starts with an empty pair list.
    /// </summary>
    internal override EventMarkerFile ConvertToLatestModelVersion()
    {
        EventMarkerFileV2 upgradedEventMarkerFile = new(EventMarkers, []);
        return upgradedEventMarkerFile.ConvertToLatestModelVersion();
    }
}
