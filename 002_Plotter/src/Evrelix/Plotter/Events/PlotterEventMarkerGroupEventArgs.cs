/*
 * Event data that always exposes its groups as a sequence: the single-group constructor wraps the
 * group in a one-element array, so handlers need only one way to read EventMarkerGroups.
 */
using Plotter.Interface;
using System;
using System.Collections.Generic;

namespace Evrelix.Plotter.Events
{
    /// <summary>
    /// Carries one or more event marker groups to the host.
    /// </summary>
    public class PlotterEventMarkerGroupEventArgs : EventArgs
    {
        public PlotterEventMarkerGroupEventArgs(IPlotterEventMarkerGroup eventMarkerGroup)
        {
            EventMarkerGroups = new[] { eventMarkerGroup };
        }

        /// <summary>
        /// The sequence is stored as given, so a lazy query is run again on each enumeration.
        /// </summary>
        public PlotterEventMarkerGroupEventArgs(IEnumerable<IPlotterEventMarkerGroup> eventMarkerGroups)
        {
            EventMarkerGroups = eventMarkerGroups;
        }

        public IEnumerable<IPlotterEventMarkerGroup> EventMarkerGroups { get; }
    }
}
