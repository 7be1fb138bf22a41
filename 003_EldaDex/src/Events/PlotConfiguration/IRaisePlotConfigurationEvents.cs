/*
 * Raises PlotConfigurationChanged with PlotConfigurationChangedEventArgs.
 */
using System;

namespace EldaDex.Events.PlotConfiguration;

public interface IRaisePlotConfigurationEvents
{
    event EventHandler<PlotConfigurationChangedEventArgs> PlotConfigurationChanged;
}
