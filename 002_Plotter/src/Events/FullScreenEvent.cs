/*
 * Event data for a full-screen switch: a flag, the plot involved, and a surface-plot view model.
 */
using Plotter.View.Plots;
using Plotter.ViewModel.Plots;
using System;

namespace Plotter.Events
{
    public class FullScreenEvent : EventArgs
    {
        public bool isFullScreen { get; set; }
        public CustomStackedPlot fullscreenplot { get; set; }
        /// <summary>
        /// A public field rather than a property, so it is left null unless the raiser assigns it.
        /// </summary>
        public SingleSurfacePlotViewModel SingleSurfacePlotViewModel;

    }
}
