/*
 * Immutable request data for pairing a start marker with an end marker. The pair Guid is generated
 * when it is omitted.
 */
using System;

namespace Plotter.Events
{
    public class PlotterRequestNewEventMarkerPairEventArgs : EventArgs
    {
        public PlotterRequestNewEventMarkerPairEventArgs(
            Guid startMarkerGuid,
            Guid endMarkerGuid,
            Guid? pairGuid = null,
            string name = null,
            string description = null)
        {
            StartMarkerGuid = startMarkerGuid;
            EndMarkerGuid = endMarkerGuid;
            // A new Guid is created when none is given. The two marker Guids are not checked, so a
            // request may name the same marker as both start and end.
            PairGuid = pairGuid ?? Guid.NewGuid();
            Name = name;
            Description = description;
        }

        public Guid StartMarkerGuid { get; }
        public Guid EndMarkerGuid { get; }
        public Guid PairGuid { get; }
        public string Name { get; }
        public string Description { get; }
    }
}
