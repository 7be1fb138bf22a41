/*
 * Gives the upgraded event marker file concrete list properties for the versioned file models to
 * fill. The interface members return those same lists as read-only sequences of their interface
 * types.
 */
using FileReader.Interface;

namespace FileReader.EventMarker.Models;

/// <summary>
/// Latest event marker file model; every file version is upgraded into it.
/// </summary>
public class EventMarkerFile : IEventMarkerFile
{
    /// <summary>
    /// Each explicit member hands back the concrete list itself. This works because IEnumerable is
    /// covariant, so a list of a class can be read as a sequence of an interface it implements.
    /// </summary>
    IEnumerable<IFileEventMarker> IEventMarkerFile.EventMarkers => EventMarkers;
    IEnumerable<IFileEventMarkerPair> IEventMarkerFile.EventMarkerPairs => EventMarkerPairs;
    IEnumerable<IFileEventMarkerGroup> IEventMarkerFile.EventMarkerGroups => EventMarkerGroups;
    IEnumerable<Guid> IEventMarkerFile.EventMarkerTreeStructure => EventMarkerTreeStructure;

    /// <summary>
    /// Each list starts empty, so a section that is never set reads as an empty sequence rather
    /// than null.
    /// </summary>
    public List<FileEventMarker> EventMarkers { get; set; } = [];
    public List<FileEventMarkerPair> EventMarkerPairs { get; set; } = [];
    public List<FileEventMarkerGroup> EventMarkerGroups { get; set; } = [];
    public List<Guid> EventMarkerTreeStructure { get; set; } = [];
}
