/*
 * Carries one change notification for event marker groups: the kind of action and the groups it
 * touched. The single-group constructor wraps that group in a one-element array, so handlers
 * always receive a sequence.
 */
using System;
using System.Collections.Generic;
using EldaDex.Models;
using IxdaVik.Enums;

namespace EldaDex.Events.EventMarkers;

public class EventMarkerGroupsChangedEventArgs : EventArgs
{
    public EventMarkerGroupsChangedEventArgs(ActionType action, IEnumerable<MasterBridgeEventMarkerGroup> eventMarkerGroups)
    {
        Action = action;
        EventMarkerGroups = eventMarkerGroups;
    }
    public EventMarkerGroupsChangedEventArgs(ActionType action, MasterBridgeEventMarkerGroup eventMarkerGroup) : this(action, new[] {eventMarkerGroup}){}

    public ActionType Action { get; }
    public IEnumerable<MasterBridgeEventMarkerGroup> EventMarkerGroups { get; }
}
