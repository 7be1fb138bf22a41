/*
 * Lists the ids of marker pairs to delete, matched against each stored pair's EventMarkerPairGuid;
 * the single-id constructor wraps one id in a one-element array.
 */
using System;

namespace EldaDex.Events.EventMarkers
{
    public class RequestDeleteEventMarkerPairEventArgs : EventArgs
    {
        public RequestDeleteEventMarkerPairEventArgs(Guid[] eventMarkerPairGuids)
        {
            EventMarkerPairGuids = eventMarkerPairGuids;
        }

        public RequestDeleteEventMarkerPairEventArgs(Guid eventMarkerPairGuid) : this(new Guid[] { eventMarkerPairGuid })
        {

        }

        public Guid[] EventMarkerPairGuids { get; }
    }
}
