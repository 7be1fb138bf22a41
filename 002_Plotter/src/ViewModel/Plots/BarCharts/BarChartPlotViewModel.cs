/*
 * Debounces Y-axis visible-range changes into a single PlotConfigurationChanged event. Each change
 * restarts a 300 ms dispatcher timer. Only after 300 ms pass with no further change does the tick
 * stop the timer and raise the event, carrying the plot id and the viewport manager's current Y
 * range.
 */
using Plotter.Events;
using Plotter.ViewModel.ViewportManagers;
using System;
using SciChart.Data.Model;
using SciChart.Charting.Visuals.Axes;
using System.Windows.Threading;

namespace Plotter.ViewModel.Plots.BarCharts;

public class BarChartPlotViewModel : BasicBarChartViewModel {
    private DispatcherTimer _debounceTimer;

    public event EventHandler<PlotterPlotConfigurationChangedEventArgs> PlotConfigurationChanged;

    public BarChartPlotViewModel(double xMin, double xMax, bool upperBorderVisible = false) : base(xMin, xMax, upperBorderVisible) {
        _debounceTimer = new DispatcherTimer {
            Interval = TimeSpan.FromMilliseconds(300)
        };
        _debounceTimer.Tick += OnDebounceTimerTick;
    }

    private void OnDebounceTimerTick(object sender, EventArgs e) {
        _debounceTimer?.Stop();

        FireYAxisPlotConfigurationEvent();
    }

    /// <summary>
    /// Stop followed by Start resets the countdown. A burst of range changes 100 ms apart therefore
    /// fires once, 300 ms after the last change.
    /// </summary>
    public void YAxis_OnVisibleRangeChanged(object sender, EventArgs e) {
        _debounceTimer?.Stop();
        _debounceTimer?.Start();
    }

    private void FireYAxisPlotConfigurationEvent()
    {
        // The range is read when the timer fires, so the event carries the latest value rather
        // than the one from the first change.
        DoubleRange yAxisRange = ViewportManager.YAxisRange;
        PlotConfigurationChanged?.Invoke(this, new PlotterPlotConfigurationChangedEventArgs(PlotterPlotConfigurationChangedEventArgs.Action.YAxisVisibileRangeChanged) {
            ChangedPlotGuid = PlotId,
            NewRange = (yAxisRange.Min, yAxisRange.Max),
        });
    }
}
