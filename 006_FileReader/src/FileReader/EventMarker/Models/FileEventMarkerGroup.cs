using FileReader.Interface;

namespace FileReader.EventMarker.Models;

/// <summary>
/// Latest event marker group model: a named set of markers.
/// </summary>
public class FileEventMarkerGroup : IFileEventMarkerGroup
{
    public Guid GroupGuid { get; set; }
    public string Name { get; set; }
    public bool IsExpanded { get; set; }
    public IEnumerable<Guid> MarkerIds { get; set; } = [];
}
