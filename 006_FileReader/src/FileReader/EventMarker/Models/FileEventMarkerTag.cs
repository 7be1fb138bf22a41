using FileReader.Interface;

namespace FileReader.EventMarker.Models;

/// <summary>
/// Latest event marker tag model. Tags were dropped from the file in version 6, so they are only
/// read from older files.
/// </summary>
public class FileEventMarkerTag : IFileEventMarkerTag
{
    public Guid TagGuid { get; set; }
    public string Name { get; set; }
    public bool Editable { get; set; }
}
