/*
 * Handlers for changes to event markers, marker pairs, marker groups and the marker tree
 * structure, each shaped to fit an EventHandler.
 */
namespace EldaDex.Events.EventMarkers;

public interface IHandleEventMarkersChanged
{
    void OnEventMarkersChanged(object sender, EventMarkersChangedEventArgs e);
    void OnEventMarkerPairsChanged(object sender, EventMarkerPairsChangedEventArgs e);
    void OnEventMarkerGroupsChanged(object sender, EventMarkerGroupsChangedEventArgs e);
    void OnEventMarkerTreeStructureChanged(object sender, EventMarkerTreeStructureEventArgs e);
}
