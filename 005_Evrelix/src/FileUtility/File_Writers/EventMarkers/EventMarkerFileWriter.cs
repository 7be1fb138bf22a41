/*
 * Collects event markers, marker pairs, marker groups and a tree ordering in memory, then writes
 * them as one event-marker file. Callers add or remove items in any order and then call Save. Save
 * converts each interface object into its current file model type and passes the model to a
 * BackwardsCompatibleWriter along with the older model type. Nothing reaches disk until Save runs,
 * and Save can be called again after further edits because it builds a fresh model each time.
 */
using Evrelix.FileUtility.File_Writers.Json;
using FileReader.EventMarker.Models.MarkerGroupVersions;
using FileReader.EventMarker.Models.MarkerPairVersions;
using FileReader.EventMarker.Models.MarkerTagVersions;
using FileReader.EventMarker.Models.MarkerVersions;
using FileReader.Interface;
using System.Collections.Generic;
using System;

namespace FileUtility.File_Writers.EventMarkers;

public class EventMarkerFileWriter
{
    /// <summary>
    /// The path is fixed at construction, so a writer instance always saves to the same file.
    /// </summary>
    private readonly string _filePath;
    /// <summary>
    /// Items are held as interface references until Save, so any changes the caller makes to those
    /// objects before Save show up in the file.
    /// </summary>
    private readonly List<IFileEventMarker> _eventMarkers = new();
    private readonly List<IFileEventMarkerPair> _eventMarkerPairs = new();
    private readonly List<IFileEventMarkerGroup> _eventMarkerGroups = new();
    /// <summary>
    /// Holds guids in the order given to SetTreeStructure; they are written through unchanged.
    /// </summary>
    private readonly List<Guid> _eventMarkerTreeStructure = new();

    public EventMarkerFileWriter(string filePath)
    {
        _filePath = filePath;
    }

    public void AddEventMarker(IFileEventMarker eventMarker)
    {
        _eventMarkers.Add(eventMarker);
    }
    public void AddEventMarkers(IEnumerable<IFileEventMarker> eventMarkers)
    {
        _eventMarkers.AddRange(eventMarkers);
    }
    public void AddEventMarkerPair(IFileEventMarkerPair eventMarkerPair)
    {
        _eventMarkerPairs.Add(eventMarkerPair);
    }
    public void AddEventMarkerPairs(IEnumerable<IFileEventMarkerPair> eventMarkerPairs)
    {
        _eventMarkerPairs.AddRange(eventMarkerPairs);
    }
    public void AddEventMarkerGroup(IFileEventMarkerGroup eventMarkerGroup)
    {
        _eventMarkerGroups.Add(eventMarkerGroup);
    }
    public void AddEventMarkerGroups(IEnumerable<IFileEventMarkerGroup> eventMarkerGroups)
    {
        _eventMarkerGroups.AddRange(eventMarkerGroups);
    }
    /// <summary>
    /// Replaces the whole stored order rather than appending to it, so a later call discards the
    /// earlier one.
    /// </summary>
    public void SetTreeStructure(IEnumerable<Guid> treeStructure)
    {
        _eventMarkerTreeStructure.Clear();
        _eventMarkerTreeStructure.AddRange(treeStructure);
    }
    /// <summary>
    /// Matches on EventId rather than object reference, so a different instance with the same id
    /// removes the stored marker.
    /// </summary>
    public void RemoveEventMarker(IFileEventMarker markerToRemove)
    {
        for (var i = 0; i < _eventMarkers.Count; i++)
        {
            var marker = _eventMarkers[i];
            if (marker.EventId == markerToRemove.EventId)
                _eventMarkers.Remove(marker);
        }
    }
    public void RemoveEventMarkers(IEnumerable<IFileEventMarker> markersToRemove)
    {
        foreach (var marker in markersToRemove)
        {
            RemoveEventMarker(marker);
        }
    }
    /// <summary>
    /// Unlike marker removal, pairs and groups are removed through List.Remove, which uses the
    /// object's equality. With default equality the caller must pass the same instance that was
    /// added, and only the first match is removed.
    /// </summary>
    public void RemoveEventMarkerPair(IFileEventMarkerPair eventMarkerPair)
    {
        _eventMarkerPairs.Remove(eventMarkerPair);
    }
    public void RemoveEventMarkerPairs(IEnumerable<IFileEventMarkerPair> markerPairsToRemove)
    {
        foreach (var marker in markerPairsToRemove)
        {
            RemoveEventMarkerPair(marker);
        }
    }
    public void RemoveEventMarkerGroup(IFileEventMarkerGroup eventMarkerGroup)
    {
        _eventMarkerGroups.Remove(eventMarkerGroup);
    }
    public void RemoveEventMarkerGroups(IEnumerable<IFileEventMarkerGroup> markerGroupsToRemove)
    {
        foreach (var marker in markerGroupsToRemove)
        {
            RemoveEventMarkerGroup(marker);
        }
    }
    /// <summary>
    /// useIndentedFormatting is handed on to BackwardsCompatibleWriter unchanged.
    /// </summary>
    public void Save(bool useIndentedFormatting = true)
    {
        // A new model is built on every call, so entries from an earlier Save cannot carry over
        // into this one.
        EventMarkerFileModel fileModel = new();

        foreach (var eventMarker in _eventMarkers)
        {
            fileModel.EventMarkers.Add(ConvertToFileEventMarker(eventMarker));
        }

        foreach (var eventMarkerPair in _eventMarkerPairs)
        {
            fileModel.EventMarkerPairs.Add(ConvertToFileEventMarkerPair(eventMarkerPair));
        }
        foreach (var eventMarkerGroup in _eventMarkerGroups)
        {
            fileModel.EventMarkerGroups.Add(ConvertToFileEventMarkerGroup(eventMarkerGroup));
        }
        foreach (var guid in _eventMarkerTreeStructure)
        {
            fileModel.EventMarkerTreeStructure.Add(guid);
        }

        // The using declaration disposes the writer when Save returns, including when Write
        // throws.
        using var writer = new BackwardsCompatibleWriter<EventMarkerFileModel, EventMarkerFileModel_2_0_0>(_filePath, useIndentedFormatting);
        writer.Write(fileModel);
    }
    /// <summary>
    /// Copies each marker field into the version 5 file type; TimeStamp is kept as it is instead of
    /// being split into frame and offset.
    /// </summary>
    private static FileEventMarkerV5 ConvertToFileEventMarker(IFileEventMarker eventMarker)
    {
        return new FileEventMarkerV5
        {
            EventId = eventMarker.EventId,
            TimeStamp = eventMarker.TimeStamp,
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
    private static FileEventMarkerV3 ConvertToOldFileEventMarker(IFileEventMarker eventMarker)
    {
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
    /// <summary>
    /// Copies the pair field by field; the start and end markers are stored as guids, not as marker
    /// objects.
    /// </summary>
    private static FileEventMarkerPairV1 ConvertToFileEventMarkerPair(IFileEventMarkerPair eventMarkerPair)
    {
        return new FileEventMarkerPairV1
        {
            EventMarkerPairGuid = eventMarkerPair.EventMarkerPairGuid,
            Name = eventMarkerPair.Name,
            Description = eventMarkerPair.Description,
            IsExpanded = eventMarkerPair.IsExpanded,
            StartMarkerGuid = eventMarkerPair.StartMarkerGuid,
            EndMarkerGuid = eventMarkerPair.EndMarkerGuid
        };
    }
    private static FileEventMarkerGroupV1 ConvertToFileEventMarkerGroup(IFileEventMarkerGroup eventMarkerGroup)
    {
        return new FileEventMarkerGroupV1
        {
            GroupGuid = eventMarkerGroup.GroupGuid,
            Name = eventMarkerGroup.Name,
            IsExpanded = eventMarkerGroup.IsExpanded,
            MarkerIds = eventMarkerGroup.MarkerIds
        };
    }
    private static FileEventMarkerTagV1 ConvertToFileEventMarkerTag(IFileEventMarkerTag eventMarkerTag)
    {
        return new FileEventMarkerTagV1
        {
            TagGuid = eventMarkerTag.TagGuid,
            Name = eventMarkerTag.Name,
            Editable = eventMarkerTag.Editable
        };
    }
}
