/*
 * Event data holding one plot configuration, used for producer requests and for the manager's
 * change notifications.
 */
using EldaDex.Models;

namespace EldaDex.Events.PlotConfiguration
{
    public class PlotConfigurationChangedEventArgs : EventArgs
    {
        public PlotConfigurationChangedEventArgs(MasterBridgePlotConfiguration configuration)
        {
            PlotConfiguration = configuration;
        }
        public MasterBridgePlotConfiguration PlotConfiguration { get; }
    }
}
