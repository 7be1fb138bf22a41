/*
 * Describes a change to event markers, the ActionType and the markers it touched, as sent on
 * EventMarkersChanged.
 */
using EldaDex.Models;
using IxdaVik.Enums;
using System;
using System.Collections.Generic;

namespace EldaDex.Events.EventMarkers
{
    public class EventMarkersChangedEventArgs : EventArgs
    {
        public EventMarkersChangedEventArgs(ActionType action, IEnumerable<MasterBridgeEventMarker> eventMarkers)
        {
            Action = action;
            EventMarkers = eventMarkers;
        }
        /// <summary>
        /// One marker becomes a one-element array, so adding one marker and adding many look the
        /// same to a handler.
        /// </summary>
        public EventMarkersChangedEventArgs(ActionType action, MasterBridgeEventMarker eventMarker) : this(action, new MasterBridgeEventMarker[] { eventMarker })
        {

        }
        public ActionType Action { get; }
        public IEnumerable<MasterBridgeEventMarker> EventMarkers { get; }
    }
}
