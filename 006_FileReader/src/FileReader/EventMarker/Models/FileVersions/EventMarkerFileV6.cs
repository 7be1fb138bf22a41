/*
 * Holds the version 6 event marker file shape, with markers, pairs, groups and tree structure but
 * no tags. It ends the upgrade chain by building EventMarkerFile directly from its four lists.
 */
using FileReader.Json;

namespace FileReader.EventMarker.Models.FileVersions;

/// <summary>
/// Version 6 of EventMarkerFile
/// Removes event marker tags
/// </summary>
public class EventMarkerFileV6 : VersionedJsonModel<EventMarkerFile>
{
    private const int VERSION = 6;

    public List<FileEventMarker> EventMarkers { get; set; } = [];

    public List<FileEventMarkerPair> EventMarkerPairs { get; set; } = [];

    public List<FileEventMarkerGroup> EventMarkerGroups { get; set; } = [];

    public List<Guid> EventMarkerTreeStructure { get; set; } = [];

    public EventMarkerFileV6()
        : base(VERSION)
    {
    }

    public EventMarkerFileV6(List<FileEventMarker> eventMarkers, List<FileEventMarkerPair> eventMarkerPairs, List<FileEventMarkerGroup> eventMarkerGroups, List<Guid> eventMarkerTreeStructure) : this()
    {
        EventMarkers = eventMarkers;
        EventMarkerPairs = eventMarkerPairs;
        EventMarkerGroups = eventMarkerGroups;
        EventMarkerTreeStructure = eventMarkerTreeStructure;
    }

    internal override EventMarkerFile ConvertToLatestModelVersion()
    {
        // The lists are handed over as references, so the resulting EventMarkerFile shares them
        // with this model rather than holding copies.
        return new EventMarkerFile
        {
            EventMarkers = EventMarkers,
            EventMarkerPairs = EventMarkerPairs,
            EventMarkerGroups = EventMarkerGroups,
            EventMarkerTreeStructure = EventMarkerTreeStructure
        };
    }
}
