using FileReader.EventMarker.Enums;
using FileReader.Json;

namespace FileReader.EventMarker.Models.MarkerVersions;

/// <summary>
/// Version 2 of an event marker
/// Adds a label and hiding
/// </summary>
public class FileEventMarkerV2 : VersionedJsonModel<FileEventMarker>
{
    private const int VERSION = 2;

    public FileEventMarkerV2()
        : base(VERSION)
    {
    }

    public Guid EventId { get; set; }
    public uint FrameNumber { get; set; }
    public ushort Offset { get; set; }
    public string Name { get; set; }
    public string Label { get; set; }
    public EventType Type { get; set; }
    public string Description { get; set; }
    public bool Editable { get; set; }
    public bool IsHidden { get; set; }

    /// <summary>
    /// Version 2 markers belong to no channel and are not global.
    /// </summary>
    internal override FileEventMarker ConvertToLatestModelVersion()
    {
        return new FileEventMarkerV3
        {
            EventId = EventId,
            FrameNumber = FrameNumber,
            Offset = Offset,
            Name = Name,
            Label = Label,
            Type = Type,
            Description = Description,
            Editable = Editable,
            IsHidden = IsHidden
        }.ConvertToLatestModelVersion();
    }
}
