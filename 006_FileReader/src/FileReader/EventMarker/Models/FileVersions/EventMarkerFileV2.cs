/*
 * Holds the version 2 event marker file shape, with markers and pairs. It upgrades by handing both
 * lists to the version 3 model, whose own upgrade continues the chain to EventMarkerFile.
 */
using FileReader.Json;

namespace FileReader.EventMarker.Models.FileVersions;

/// <summary>
/// Version 2 of EventMarkerFile
/// Supports pairing of event markers
/// </summary>
public class EventMarkerFileV2 : VersionedJsonModel<EventMarkerFile>
{
    private const int VERSION = 2;

    public List<FileEventMarker> EventMarkers { get; set; } = [];

    public List<FileEventMarkerPair> EventMarkerPairs { get; set; } = [];

    public EventMarkerFileV2()
        : base(VERSION)
    {
    }

    public EventMarkerFileV2(List<FileEventMarker> eventMarkers, List<FileEventMarkerPair> eventMarkerPairs) : this()
    {
        EventMarkers = eventMarkers;
        EventMarkerPairs = eventMarkerPairs;
    }

    internal override EventMarkerFile ConvertToLatestModelVersion()
    {
        // This model has no tags, so the version 3 model receives an empty tag list.
        EventMarkerFileV3 upgradedEventMarkerFile = new(EventMarkers, EventMarkerPairs, []);
        return upgradedEventMarkerFile.ConvertToLatestModelVersion();
    }
}
