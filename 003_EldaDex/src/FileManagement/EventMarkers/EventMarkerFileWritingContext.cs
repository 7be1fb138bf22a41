/*
 * Forwards event marker changes to an EventMarkerFileWriter: add and remove notifications for
 * markers, pairs and groups become the matching writer calls, and a tree structure change replaces
 * the writer's tree. Saving is the only file step that does work; opening, closing and disposal
 * are empty, so the writer is neither set up nor released by this class.
 */
using EldaDex.Events.EventMarkers;
using EldaDex.FileManagement.WritingContexts;
using FileUtility.File_Writers.EventMarkers;
using Microsoft.Extensions.Logging;

namespace EldaDex.FileManagement.EventMarkers;
internal class EventMarkerFileWritingContext : IFileWritingContext, IHandleEventMarkersChanged
{
    private readonly ILogger<EventMarkerFileWritingContext> _logger;
    private readonly EventMarkerFileWriter _writer;


    public EventMarkerFileWritingContext(ILogger<EventMarkerFileWritingContext> logger, EventMarkerFileWriter writer)
    {
        _logger = logger;
        _writer = writer;
    }

    public void OpenFile()
    {
    }

    public void SaveFile()
    {
        _writer.Save(true);
    }

    public void CloseFile()
    {
    }

    public void OnEventMarkersChanged(object sender, EventMarkersChangedEventArgs e)
    {
        // Only Add and Remove are acted on; any other ActionType is logged as a warning and its
        // markers are dropped, so a new action value needs a case here and in the pair and group
        // handlers.
        switch (e.Action)
        {
            case IxdaVik.Enums.ActionType.Add:
                _writer.AddEventMarkers(e.EventMarkers);
                break;
            case IxdaVik.Enums.ActionType.Remove:
                _writer.RemoveEventMarkers(e.EventMarkers);
                break;
            default:
                _logger.LogWarning($"Could not handle '{nameof(IxdaVik.Enums.ActionType)}.{e.Action}'.");
                break;
        }
    }

    public void OnEventMarkerPairsChanged(object sender, EventMarkerPairsChangedEventArgs e)
    {
        switch (e.Action)
        {
            case IxdaVik.Enums.ActionType.Add:
                _writer.AddEventMarkerPairs(e.EventMarkerPairs);
                break;
            case IxdaVik.Enums.ActionType.Remove:
                _writer.RemoveEventMarkerPairs(e.EventMarkerPairs);
                break;
            default:
                _logger.LogWarning($"Could not handle '{nameof(IxdaVik.Enums.ActionType)}.{e.Action}'.");
                break;
        }
    }

    public void OnEventMarkerGroupsChanged(object sender, EventMarkerGroupsChangedEventArgs e)
    {
        switch (e.Action)
        {
            case IxdaVik.Enums.ActionType.Add:
                _writer.AddEventMarkerGroups(e.EventMarkerGroups);
                break;
            case IxdaVik.Enums.ActionType.Remove:
                _writer.RemoveEventMarkerGroups(e.EventMarkerGroups);
                break;
            default:
                _logger.LogWarning($"Could not handle '{nameof(IxdaVik.Enums.ActionType)}.{e.Action}'.");
                break;
        }
    }

    /// <summary>
    /// Unlike the other handlers this one has no action switch: every notification hands the whole
    /// tree structure to the writer, whatever changed.
    /// </summary>
    public void OnEventMarkerTreeStructureChanged(object sender, EventMarkerTreeStructureEventArgs e)
    {
        _writer.SetTreeStructure(e.EventMarkerTreeStructure);
    }

    /// <summary>
    /// Nothing is released here; the injected writer is not disposed by this class.
    /// </summary>
    public void Dispose()
    {
    }
}
