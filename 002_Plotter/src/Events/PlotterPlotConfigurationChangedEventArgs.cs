/*
 * Event data describing one change to a plot's configuration. The nested Action enum names the
 * kind of change. Only ActionType is set by the constructor; the channel, plot, visibility, range
 * and auto-scale properties keep their default values until the raiser sets them.
 */
using System;

namespace Plotter.Events
{
    public class PlotterPlotConfigurationChangedEventArgs : EventArgs
    {
        public enum Action
        {
            XAxisVisibileRangeChanged, 
            YAxisVisibileRangeChanged, 
            ChannelVisibilityChanged, 
            YThresholdListChanged, 
            PlotVisibilityChanged,
            AutoScaleChanged,
            MarkerVisibilityChanged
        }
        /// <summary>
        /// Only the action kind is required. A Guid the raiser leaves unset stays Guid.Empty, and
        /// NewRange stays (0, 0).
        /// </summary>
        public PlotterPlotConfigurationChangedEventArgs(Action actionType)
        {
            ActionType = actionType;
        }
        public Action ActionType { get; set; }
        public Guid ChangedChannelGuid { get; set; }
        public Guid ChangedPlotGuid { get; set; }
        public bool ChangedVisibility { get; set; }
        public (double newMin, double newMax) NewRange { get; set; }
        public bool ChangedAutoScale { get; set; }
    }
}
