using FileReader.EventMarker.Enums;
using FileReader.Json;

namespace FileReader.EventMarker.Models.MarkerVersions;

/// <summary>
/// Version 4 of an event marker
/// Adds a time stamp in seconds beside the frame number and offset
/// </summary>
public class FileEventMarkerV4 : VersionedJsonModel<FileEventMarker>
{
    private const int VERSION = 4;

    /// <summary>
    /// One frame lasts 0.0135 s; offsets are in microseconds.
    /// </summary>
    private const double FRAME_INTERVAL = 0.0135;

    public FileEventMarkerV4()
        : base(VERSION)
    {
    }

    public Guid EventId { get; set; }
    public uint FrameNumber { get; set; }
    public ushort Offset { get; set; }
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
    /// Example: frame 10 with offset 500 gives 10 * 0.0135 + 0.0005 = 0.1355 s.
    /// </summary>
    internal static double GetTimeStamp(uint frameNumber, ushort offset)
    {
        return frameNumber * FRAME_INTERVAL + offset / 1_000_000.0;
    }

    /// <summary>
    /// The time stamp is kept; the frame number and offset are dropped.
    /// </summary>
    internal override FileEventMarker ConvertToLatestModelVersion()
    {
        return new FileEventMarkerV5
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
        }.ConvertToLatestModelVersion();
    }
}
