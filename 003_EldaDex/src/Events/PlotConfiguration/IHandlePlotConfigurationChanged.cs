/*
 * Handles a plot configuration change raised by IRaisePlotConfigurationEvents.
 */
namespace EldaDex.Events.PlotConfiguration;

public interface IHandlePlotConfigurationChanged
{
    void OnPlotConfigurationChanged(object sender, PlotConfigurationChangedEventArgs e);
}
