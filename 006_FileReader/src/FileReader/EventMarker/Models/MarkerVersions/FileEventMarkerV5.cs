/*
 * Reads version 5 of an event marker, placed by a time stamp in seconds, and converts it straight
 * into the latest marker model. This ends the chain that every older marker version passes
 * through.
 */
using FileReader.EventMarker.Enums;
using FileReader.Json;

namespace FileReader.EventMarker.Models.MarkerVersions;

/// <summary>
/// Version 5 of an event marker
/// Placed by its time stamp in seconds alone
/// </summary>
public class FileEventMarkerV5 : VersionedJsonModel<FileEventMarker>
{
    private const int VERSION = 5;

    public FileEventMarkerV5()
        : base(VERSION)
    {
    }

    public Guid EventId { get; set; }
    /// <summary>
    /// When the marker came from version 3 or older, this value was computed from its frame number
    /// and offset during the upgrade.
    /// </summary>
    public double TimeStamp { get; set; }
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
    /// Copies every field one to one. The channel sequence is shared by reference, not copied.
    /// </summary>
    internal override FileEventMarker ConvertToLatestModelVersion()
    {
        return new FileEventMarker
        {
            EventId = EventId,
            TimeStamp = TimeStamp,
            Name = Name,
            Label = Label,
            Type = Type,
            Description = Description,
            Editable = Editable,
            IsHidden = IsHidden,
            IsGlobal = IsGlobal,
            Color = Color,
            Channels = Channels
        };
    }
}
