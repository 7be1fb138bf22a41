/*
 * Holds the version 3 event marker file shape, which adds tags to markers and pairs. It upgrades
 * one step at a time: it builds the version 4 model with an empty group list and lets that model's
 * upgrade continue toward EventMarkerFile.
 */
using FileReader.Json;

namespace FileReader.EventMarker.Models.FileVersions;

/// <summary>
/// Version 3 of EventMarkerFile
/// Supports tagging or event marker pairs
/// </summary>
public class EventMarkerFileV3 : VersionedJsonModel<EventMarkerFile>
{
    private const int VERSION = 3;

    public List<FileEventMarker> EventMarkers { get; set; } = [];

    public List<FileEventMarkerPair> EventMarkerPairs { get; set; } = [];

    public List<FileEventMarkerTag> EventMarkerTags { get; set; } = [];

    /// <summary>
    /// With a public parameterless constructor present, System.Text.Json builds instances through
    /// it, so deserialized files also report version 3.
    /// </summary>
    public EventMarkerFileV3()
        : base(VERSION)
    {
    }

    public EventMarkerFileV3(List<FileEventMarker> eventMarkers, List<FileEventMarkerPair> eventMarkerPairs, List<FileEventMarkerTag> eventMarkerTags) : this()
    {
        EventMarkers = eventMarkers;
        EventMarkerPairs = eventMarkerPairs;
        EventMarkerTags = eventMarkerTags;
    }

    internal override EventMarkerFile ConvertToLatestModelVersion()
    {
        EventMarkerFileV4 upgradedEventMarkerFile = new(EventMarkers, EventMarkerPairs, EventMarkerTags, []);
        return upgradedEventMarkerFile.ConvertToLatestModelVersion();
    }
}
