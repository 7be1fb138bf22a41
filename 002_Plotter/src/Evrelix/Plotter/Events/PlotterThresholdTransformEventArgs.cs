using Plotter.Models;
using System;

namespace Evrelix.Plotter.Events
{
    /// <summary>
    /// Asks the host to run threshold detection with the given parameters.
    /// </summary>
    public class PlotterThresholdTransformEventArgs : EventArgs
    {
        public PlotterThresholdTransformEventArgs(IPlotterThresholdParameters thresholdParameters)
        {
            ThresholdParameters = thresholdParameters;
        }

        public IPlotterThresholdParameters ThresholdParameters { get; }
    }
}
