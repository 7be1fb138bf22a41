/*
 * Raises requests to create or delete event markers, marker pairs and marker groups, and to update
 * the marker tree structure.
 */
namespace EldaDex.Events.EventMarkers;

public interface IRaiseEventMarkerEvents
{
    event EventHandler<RequestNewEventMarkerEventArgs> RequestNewEventMarker;
    event EventHandler<RequestDeleteEventMarkerEventArgs> RequestDeleteEventMarker;
    event EventHandler<RequestNewEventMarkerPairEventArgs> RequestNewEventMarkerPair;
    event EventHandler<RequestDeleteEventMarkerPairEventArgs> RequestDeleteEventMarkerPair;
    event EventHandler<RequestNewEventMarkerGroupEventArgs> RequestNewEventMarkerGroup;
    event EventHandler<RequestDeleteEventMarkerGroupEventArgs> RequestDeleteEventMarkerGroup;

    /// <summary>
    /// Carries the same EventMarkerTreeStructureEventArgs that IHandleEventMarkersChanged receives
    /// in OnEventMarkerTreeStructureChanged.
    /// </summary>
    event EventHandler<EventMarkerTreeStructureEventArgs> RequestEventMarkerTreeStructureUpdate;
}
