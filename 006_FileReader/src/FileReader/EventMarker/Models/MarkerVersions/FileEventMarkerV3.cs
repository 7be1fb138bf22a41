/*
 * Reads version 3 of an event marker and upgrades it by handing its fields to version 4, which
 * carries them on toward the latest model. At this version a marker is placed only by frame number
 * and offset.
 */
using FileReader.EventMarker.Enums;
using FileReader.Json;

namespace FileReader.EventMarker.Models.MarkerVersions;

/// <summary>
/// Version 3 of an event marker
/// Adds global markers, a colour and the channels a marker belongs to
/// </summary>
public class FileEventMarkerV3 : VersionedJsonModel<FileEventMarker>
{
    private const int VERSION = 3;

    public FileEventMarkerV3()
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
    public bool IsGlobal { get; set; }
    public string Color { get; set; }
    /// <summary>
    /// Defaults to empty, so a marker read with no channels listed upgrades with an empty set.
    /// </summary>
    public IEnumerable<Guid> Channels { get; set; } = [];

    internal override FileEventMarker ConvertToLatestModelVersion()
    {
        // The time stamp is derived here because version 4 is the first version to hold one. For
        // example, frame 2 with offset 1000 gives 2 * 0.0135 + 0.001 = 0.028 s.
        return new FileEventMarkerV4
        {
            EventId = EventId,
            FrameNumber = FrameNumber,
            Offset = Offset,
            TimeStamp = FileEventMarkerV4.GetTimeStamp(FrameNumber, Offset),
            Name = Name,
            Label = Label,
            Type = Type,
            Description = Description,
            Editable = Editable,
            IsHidden = IsHidden,
            IsGlobal = IsGlobal,
            Color = Color,
            Channels = Channels
        }.ConvertToLatestModelVersion();
    }
}
