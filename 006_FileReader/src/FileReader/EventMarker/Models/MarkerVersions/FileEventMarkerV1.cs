using FileReader.EventMarker.Enums;
using FileReader.Json;

namespace FileReader.EventMarker.Models.MarkerVersions;

/// <summary>
/// Version 1 of an event marker: placed by frame number and an offset in microseconds within the
/// frame.
/// </summary>
public class FileEventMarkerV1 : VersionedJsonModel<FileEventMarker>
{
    private const int VERSION = 1;

    public FileEventMarkerV1()
        : base(VERSION)
    {
    }

    public Guid EventId { get; set; }
    public uint FrameNumber { get; set; }
    public ushort Offset { get; set; }
    public string Name { get; set; }
    public EventType Type { get; set; }
    public string Description { get; set; }
    public bool Editable { get; set; }

    /// <summary>
    /// Version 1 has no label, so the name is used as the label.
    /// </summary>
    internal override FileEventMarker ConvertToLatestModelVersion()
    {
        return new FileEventMarkerV2
        {
            EventId = EventId,
            FrameNumber = FrameNumber,
            Offset = Offset,
            Name = Name,
            Label = Name,
            Type = Type,
            Description = Description,
            Editable = Editable
        }.ConvertToLatestModelVersion();
    }
}
