using FileReader.Interface;

namespace FileReader.EventMarker.Models;

/// <summary>
/// Latest event marker pair model: a start and an end marker shown as one span.
/// </summary>
public class FileEventMarkerPair : IFileEventMarkerPair
{
    public Guid EventMarkerPairGuid { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public bool IsExpanded { get; set; }
    public Guid? StartMarkerGuid { get; set; }
    public Guid? EndMarkerGuid { get; set; }
}
