/*
 * Event data carrying one settable flag that tells handlers whether expansion is now possible.
 */
using System;

namespace Plotter.Events
{
    public class CanExpandChangedEvent : EventArgs
    {
        public bool CanExpand { get; set; }
    }
}
