/*
 * Event data that always exposes its pairs as a sequence: the single-pair constructor wraps the
 * pair in a one-element array, so handlers need only one way to read EventMarkerPairs.
 */
using Evrelix.Plotter.Model;
using System;
using System.Collections.Generic;

namespace Evrelix.Plotter.Events
{
    /// <summary>
    /// Carries one or more event marker pairs to the host.
    /// </summary>
    public class PlotterEventMarkerPairEventArgs : EventArgs
    {
        public PlotterEventMarkerPairEventArgs(IPlotterEventMarkerPair eventMarkerPair)
        {
            EventMarkerPairs = new[] { eventMarkerPair };
        }

        /// <summary>
        /// The sequence is stored as given, so a lazy query is run again on each enumeration.
        /// </summary>
        public PlotterEventMarkerPairEventArgs(IEnumerable<IPlotterEventMarkerPair> eventMarkerPairs)
        {
            EventMarkerPairs = eventMarkerPairs;
        }

        public IEnumerable<IPlotterEventMarkerPair> EventMarkerPairs { get; }
    }
}
