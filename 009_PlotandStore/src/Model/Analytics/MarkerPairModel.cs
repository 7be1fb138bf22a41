/*
 * Holds a marker pair with its resolved start and stop markers; no order is enforced here, since
 * MarkerGroupModel sorts the two timestamps itself.
 */
using EldaDex.Models;

namespace Plot_and_Store.Model.Analytics;

public class MarkerPairModel
{
    public MarkerPairModel(MasterBridgeEventMarkerPair pair, MasterBridgeEventMarker start,
        MasterBridgeEventMarker stop)
    {
        Pair = pair;
        Start = start;
        Stop = stop;
    }

    public MasterBridgeEventMarkerPair Pair { get; }
    public MasterBridgeEventMarker Start { get; }
    public MasterBridgeEventMarker Stop { get; }
}
