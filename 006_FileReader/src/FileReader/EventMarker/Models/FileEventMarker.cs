using FileReader.EventMarker.Enums;
using FileReader.Interface;

namespace FileReader.EventMarker.Models;

/// <summary>
/// Latest event marker model; versioned marker models convert into it.
/// </summary>
public class FileEventMarker : IFileEventMarker
{
    public Guid EventId { get; set; }
    public string Name { get; set; }
    public string Label { get; set; }
    public EventType Type { get; set; }
    public string Description { get; set; }
    public bool Editable { get; set; }
    public bool IsHidden { get; set; }
    public bool IsGlobal { get; set; }
    public string Color { get; set; }
    public IEnumerable<Guid> Channels { get; set; } = [];

    /// <summary>
    /// Seconds from the start of the trial.
    /// </summary>
    public double TimeStamp { get; set; }
}
