/*
 * Holds the version 4 event marker file shape, which adds groups to markers, pairs and tags. Its
 * upgrade builds the version 5 model with an empty tree structure, and that model carries the
 * chain on to EventMarkerFile.
 */
using FileReader.Json;

namespace FileReader.EventMarker.Models.FileVersions;

/// <summary>
/// Version 4 of EventMarkerFile
/// Supports event marker groups
/// </summary>
public class EventMarkerFileV4 : VersionedJsonModel<EventMarkerFile>
{
    private const int VERSION = 4;

    public List<FileEventMarker> EventMarkers { get; set; } = [];

    public List<FileEventMarkerPair> EventMarkerPairs { get; set; } = [];

    public List<FileEventMarkerGroup> EventMarkerGroups { get; set; } = [];

    public List<FileEventMarkerTag> EventMarkerTags { get; set; } = [];

    public EventMarkerFileV4()
        : base(VERSION)
    {
    }

    /// <summary>
    /// Tags come before groups in this parameter list, unlike the property order, so callers must
    /// pass them in this order. The version 3 upgrade, for example, passes its tags third and an
    /// empty group list fourth.
    /// </summary>
    public EventMarkerFileV4(List<FileEventMarker> eventMarkers, List<FileEventMarkerPair> eventMarkerPairs, List<FileEventMarkerTag> eventMarkerTags, List<FileEventMarkerGroup> eventMarkerGroups) : this()
    {
        EventMarkers = eventMarkers;
        EventMarkerPairs = eventMarkerPairs;
        EventMarkerTags = eventMarkerTags;
        EventMarkerGroups = eventMarkerGroups;
    }

    internal override EventMarkerFile ConvertToLatestModelVersion()
    {
        // The argument order matches the version 5 constructor: markers, pairs, tags, groups, then
        // the new tree structure as an empty list.
        EventMarkerFileV5 upgradedEventMarkerFile = new(EventMarkers, EventMarkerPairs, EventMarkerTags, EventMarkerGroups, []);
        return upgradedEventMarkerFile.ConvertToLatestModelVersion();
    }
}
