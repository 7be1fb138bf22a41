/*
 * Carries a sequence of event markers to handlers; the single-marker constructor wraps its
 * argument in a one-element array so handlers always read a sequence.
 */
using EldaDex.Models;
using System;
using System.Collections.Generic;

namespace EldaDex.Events.EventMarkers
{
    public class MasterBridgeEventMarkersEventArgs : EventArgs
    {
        public MasterBridgeEventMarkersEventArgs(IEnumerable<MasterBridgeEventMarker> eventMarkers)
        {
            EventMarkers = eventMarkers;
        }

        public MasterBridgeEventMarkersEventArgs(MasterBridgeEventMarker eventMarker)
            : this(new MasterBridgeEventMarker[] { eventMarker })
        {

        }

        public IEnumerable<MasterBridgeEventMarker> EventMarkers { get; }
    }
}
