/*
 * Describes the current event-marker file layout (version 6) and how it is turned into the older
 * version 3 layout. ConvertToOldest copies markers and pairs across. Groups and the tree structure
 * have no place in the old model and are dropped, and the old tag list stays empty.
 */
using Evrelix.FileUtility.File_Writers.Json;
using FileReader.EventMarker.Models.MarkerGroupVersions;
using FileReader.EventMarker.Models.MarkerPairVersions;
using FileReader.EventMarker.Models.MarkerTagVersions;
using FileReader.EventMarker.Models.MarkerVersions;
using System.Collections.Generic;
using System;
using System.Linq;

namespace FileUtility.File_Writers.EventMarkers;

internal class EventMarkerFileModel : IBackwardsCompatibleModel<EventMarkerFileModel_2_0_0>
{
    public int Version { get; } = 6;
    public List<FileEventMarkerV5> EventMarkers { get; } = new();
    public List<FileEventMarkerPairV1> EventMarkerPairs { get; } = new();
    public List<FileEventMarkerGroupV1> EventMarkerGroups { get; } = new();
    public List<Guid> EventMarkerTreeStructure { get; } = new();

    public EventMarkerFileModel_2_0_0 ConvertToOldest()
    {
        EventMarkerFileModel_2_0_0 ver1 = new();
        ver1.EventMarkers.AddRange(EventMarkers.Select(ConvertToOldFileEventMarker));
        ver1.EventMarkerPairs.AddRange(EventMarkerPairs);
        return ver1;
    }

    private static FileEventMarkerV3 ConvertToOldFileEventMarker(FileEventMarkerV5 eventMarker)
    {
        // The time stamp becomes a whole frame count plus a remainder scaled by one million. For
        // example, 0.03 / 0.0135 = 2.22 gives frame 2, and the remainder of about 0.003 gives an
        // offset of about 3000. For a non-negative time stamp the remainder is below 0.0135, so
        // the offset stays under 13500 and fits a ushort.
        return new FileEventMarkerV3
        {
            EventId = eventMarker.EventId,
            FrameNumber = (uint)(eventMarker.TimeStamp / .0135),
            Offset = (ushort)((eventMarker.TimeStamp % .0135) * 1000000),
            Name = eventMarker.Name,
            Label = eventMarker.Label,
            Type = eventMarker.Type,
            Description = eventMarker.Description,
            Editable = eventMarker.Editable,
            IsHidden = eventMarker.IsHidden,
            IsGlobal = eventMarker.IsGlobal,
            Color = eventMarker.Color,
            Channels = eventMarker.Channels
        };
    }
}

/// <summary>
/// This is the target type of ConvertToOldest; it has a tag list but no groups or tree structure.
/// </summary>
internal class EventMarkerFileModel_2_0_0
{
    public int Version { get; } = 3;
    public List<FileEventMarkerV3> EventMarkers { get; } = new();
    public List<FileEventMarkerPairV1> EventMarkerPairs { get; } = new();
    public List<FileEventMarkerTagV1> EventMarkerTags { get; } = new();
}
