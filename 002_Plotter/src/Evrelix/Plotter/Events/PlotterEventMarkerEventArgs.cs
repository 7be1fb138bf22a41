/*
 * Event data that always exposes its markers as a sequence: the single-marker constructor wraps
 * the marker in a one-element array, so handlers read one marker or many the same way.
 */
using Plotter.Model;
using System;
using System.Collections.Generic;

namespace Evrelix.Plotter.Events
{
    /// <summary>
    /// Carries one or more event markers to the host.
    /// </summary>
    public class PlotterEventMarkerEventArgs : EventArgs
    {
        public PlotterEventMarkerEventArgs(IPlotterEventMarker eventMarker)
        {
            EventMarkers = new[] { eventMarker };
        }

        /// <summary>
        /// The sequence is stored as given, so a lazy query is run again each time EventMarkers is
        /// enumerated.
        /// </summary>
        public PlotterEventMarkerEventArgs(IEnumerable<IPlotterEventMarker> eventMarkers)
        {
            EventMarkers = eventMarkers;
        }

        public IEnumerable<IPlotterEventMarker> EventMarkers { get; }
    }
}
