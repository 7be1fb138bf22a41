/*
 * Lists the ids of event markers to delete, which OnRequestDeleteEventMarker walks in array order;
 * the single-id constructor wraps one id in an array.
 */
using System;

namespace EldaDex.Events.EventMarkers
{
    public class RequestDeleteEventMarkerEventArgs : EventArgs
    {
        public RequestDeleteEventMarkerEventArgs(Guid[] eventMarkerGuid)
        {
            this.EventMarkerGuids = eventMarkerGuid;
        }

        public RequestDeleteEventMarkerEventArgs(Guid eventMarkerGuid) : this(new Guid[] { eventMarkerGuid })
        {

        }

        public Guid[] EventMarkerGuids { get; }
    }
}
