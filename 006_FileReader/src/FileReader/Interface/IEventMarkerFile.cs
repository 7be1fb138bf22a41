using FileReader.EventMarker.Enums;

namespace FileReader.Interface;

/// <summary>
/// Public facing interface for reading an EventMarkerFile
/// </summary>
public interface IEventMarkerFile
{
    /// <summary>
    /// Gets a list of an EventMarkerFile's EventMarkers mapped to an IFileEventMarker
    /// </summary>
    IEnumerable<IFileEventMarker> EventMarkers { get; }

    /// <summary>
    /// Gets a list of an EventMarkerFile's EventMarkerPairs mapped to an IFileEventMarkerPair
    /// </summary>
    IEnumerable<IFileEventMarkerPair> EventMarkerPairs { get; }

    /// <summary>
    /// Gets a list of an EventMarkerFile's EventMarkerGroups mapped to an IFileEventMarkerGroup
    /// </summary>
    IEnumerable<IFileEventMarkerGroup> EventMarkerGroups { get; }

    /// <summary>
    /// Gets a list of an EventMarkerFile's EventMarkerTreeStructure mapped to a list of ids
    /// </summary>
    IEnumerable<Guid> EventMarkerTreeStructure { get; }
}
