/*
 * Event data that passes a sequence of Guids describing the marker tree structure to handlers. The
 * sequence is stored by reference and is not copied.
 */
using System;
using System.Collections.Generic;

namespace Plotter.Events
{
    public class PlotterEventMarkerTreeStructureEventArgs : EventArgs
    {
        public PlotterEventMarkerTreeStructureEventArgs(IEnumerable<Guid> eventMarkerTreeStructure)
        {
            EventMarkerTreeStructure = eventMarkerTreeStructure;
        }
        public IEnumerable<Guid> EventMarkerTreeStructure { get; }
    }
}
