/*
 * Carries an ordered sequence of ids; the sequence is stored as given, so the manager's own list
 * reaches handlers without a copy.
 */
using System;
using System.Collections.Generic;

namespace EldaDex.Events.EventMarkers
{
    public class EventMarkerTreeStructureEventArgs : EventArgs
    {
        public EventMarkerTreeStructureEventArgs(IEnumerable<Guid> eventMarkerTreeStructure)
        {
            EventMarkerTreeStructure = eventMarkerTreeStructure;
        }

        public IEnumerable<Guid> EventMarkerTreeStructure { get; }
    }
}
