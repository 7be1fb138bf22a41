/*
 * Immutable request data for creating a marker group. An omitted Guid or marker list is replaced,
 * so each property always holds a usable value.
 */
using System;
using System.Collections.Generic;

namespace Plotter.Events
{

    public class PlotterRequestNewEventMarkerGroupEventArgs : EventArgs
    {
        public PlotterRequestNewEventMarkerGroupEventArgs(
            string name = null,
            Guid? groupGuid = null,
            bool isExpanded = true,
            IEnumerable<Guid> markerIds = null)
        {
            Name = name;
            // Each request made without a group Guid gets a fresh one, so two such requests never
            // share an id.
            GroupGuid = groupGuid ?? Guid.NewGuid();
            IsExpanded = isExpanded;
            // A null marker list becomes an empty list. A list that is passed in is kept by
            // reference.
            MarkerIds = markerIds ?? new List<Guid>();

        }
        public string Name { get; }
        public Guid GroupGuid { get; }
        public bool IsExpanded { get; }
        public IEnumerable<Guid> MarkerIds { get; }



    }
}
