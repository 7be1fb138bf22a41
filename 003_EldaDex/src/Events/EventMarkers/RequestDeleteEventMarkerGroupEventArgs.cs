/*
 * Lists the ids of marker groups to delete; the manager removes every stored group whose GroupGuid
 * is in the array, and the single-id constructor wraps one id.
 */
using System;

namespace EldaDex.Events.EventMarkers
{
    public class RequestDeleteEventMarkerGroupEventArgs : EventArgs
    {
        public RequestDeleteEventMarkerGroupEventArgs(Guid[] eventMarkerGroupGuids)
        {
            EventMarkerGroupGuids = eventMarkerGroupGuids;
        }

        public RequestDeleteEventMarkerGroupEventArgs(Guid eventMarkerGroupGuid) : this(new Guid[] { eventMarkerGroupGuid })
        {

        }

        public Guid[] EventMarkerGroupGuids { get; }
    }
}
