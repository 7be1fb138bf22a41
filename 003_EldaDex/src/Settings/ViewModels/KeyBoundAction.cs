/*
 * Actions that can be bound to a key, such as placing event markers.
 */
namespace EldaDex.Settings.ViewModels;

public enum KeyBoundAction
{
    PlaceEventMarker,
    PlaceEventMarkerPair,
    GoToLiveTrace,
    ScanSensors,
    PlaceEventMarkerGroup
}
