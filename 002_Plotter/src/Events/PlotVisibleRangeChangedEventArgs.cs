/*
 * Event data carrying a plot's new visible range as a settable DoubleRange.
 */
using SciChart.Data.Model;
using System;
namespace Plotter.Events
{
    public class PlotVisibleRangeChangedEventArgs : EventArgs
    {
        public PlotVisibleRangeChangedEventArgs(DoubleRange range) => Range = range;
        public DoubleRange Range { get; set; }
    }
}
