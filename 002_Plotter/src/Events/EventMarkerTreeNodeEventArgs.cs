/*
 * Event data that hands a set of marker tree nodes to handlers. The single-node constructor wraps
 * its node in a one-element array, so handlers always receive a sequence.
 */
using Plotter.ViewModel.Markers;
using System;
using System.Collections.Generic;

namespace Plotter.Events
{
    public class EventMarkerTreeNodeEventArgs : EventArgs
    {
        public EventMarkerTreeNodeEventArgs(IEnumerable<EventMarkerTreeNode> eventMarkerTreeNodes)
        {
            EventMarkerTreeNodes = eventMarkerTreeNodes;
        }

        /// <summary>
        /// Wraps the node in a one-element array and chains to the sequence constructor, so
        /// handlers never need a separate single-node case.
        /// </summary>
        public EventMarkerTreeNodeEventArgs(EventMarkerTreeNode eventMarkerTreeNode) : this(new EventMarkerTreeNode[] { eventMarkerTreeNode })
        { }

        public IEnumerable<EventMarkerTreeNode> EventMarkerTreeNodes { get; }
    }
}
