/*
 * Holds the version 5 event marker file shape, which adds a tree structure of Guids to markers,
 * pairs, groups and tags. Its upgrade hands everything except the tags to the version 6 model,
 * which builds the final EventMarkerFile.
 */
using FileReader.Json;

namespace FileReader.EventMarker.Models.FileVersions;

/// <summary>
/// Version 5 of EventMarkerFile
/// Supports custom group arrangements in event markers
/// </summary>
public class EventMarkerFileV5 : VersionedJsonModel<EventMarkerFile>
{
    private const int VERSION = 5;

    public List<FileEventMarker> EventMarkers { get; set; } = [];

    public List<FileEventMarkerPair> EventMarkerPairs { get; set; } = [];

    public List<FileEventMarkerGroup> EventMarkerGroups { get; set; } = [];

    public List<FileEventMarkerTag> EventMarkerTags { get; set; } = [];

    /// <summary>
    /// Defaults to an empty list, so files that omit this property still give the upgrade a
    /// non-null list.
    /// </summary>
    public List<Guid> EventMarkerTreeStructure { get; set; } = [];

    public EventMarkerFileV5()
        : base(VERSION)
    {
    }

    public EventMarkerFileV5(List<FileEventMarker> eventMarkers, List<FileEventMarkerPair> eventMarkerPairs, List<FileEventMarkerTag> eventMarkerTags, List<FileEventMarkerGroup> eventMarkerGroups, List<Guid> eventMarkerTreeStructure) : this()
    {
        EventMarkers = eventMarkers;
        EventMarkerPairs = eventMarkerPairs;
        EventMarkerTags = eventMarkerTags;
        EventMarkerGroups = eventMarkerGroups;
        EventMarkerTreeStructure = eventMarkerTreeStructure;
    }

    internal override EventMarkerFile ConvertToLatestModelVersion()
    {
        // The version 6 constructor takes no tags, so EventMarkerTags is dropped at this step and
        // does not reach EventMarkerFile.
        EventMarkerFileV6 upgradedEventMarkerFile = new(EventMarkers, EventMarkerPairs, EventMarkerGroups, EventMarkerTreeStructure);
        return upgradedEventMarkerFile.ConvertToLatestModelVersion();
    }
}
