/*
 * Carries the ActionType of a change to marker pairs and the pairs it touched, as raised on
 * EventMarkerManager's EventMarkerPairsChanged.
 */
using EldaDex.Models;
using IxdaVik.Enums;
using System;
using System.Collections.Generic;

namespace EldaDex.Events.EventMarkers
{
    public class EventMarkerPairsChangedEventArgs : EventArgs
    {
        public EventMarkerPairsChangedEventArgs(ActionType action, IEnumerable<MasterBridgeEventMarkerPair> eventMarkerPairs)
        {
            Action = action;
            EventMarkerPairs = eventMarkerPairs;
        }
        /// <summary>
        /// Wraps one pair in a one-element array, so handlers always read EventMarkerPairs as a
        /// sequence.
        /// </summary>
        public EventMarkerPairsChangedEventArgs(ActionType action, MasterBridgeEventMarkerPair eventMarkerPair)
            : this(action, new MasterBridgeEventMarkerPair[] { eventMarkerPair })
        {

        }



        public ActionType Action { get; }
        public IEnumerable<MasterBridgeEventMarkerPair> EventMarkerPairs { get; }
    }
}
