namespace Plotter.View.Plots.XAxes;

using global::Plotter.ViewModel.Plots;
using global::Plotter.ViewModel.RenderableSeries;
using SciChart.Charting;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data;
using SciChart.Data.Model;
using System.Linq;

/// <summary>
/// Custom X-Axis class built for the purpose of setting custom limits to the X-Axis,
/// where only selected channels would be considered as reference for determining the range.
/// </summary>
public class SingleSurfacePlotXAxis : NumericAxis
{

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="SingleSurfacePlotXAxis"/> class.
    /// </summary>
    public SingleSurfacePlotXAxis()
    {
    }

    #endregion

    /// <summary>
    /// Overridden to return the maximum range of the axis.
    /// </summary>
    /// <returns>The range given by <see cref="GetMaximumRange"/>.</returns>
    protected override IRange CalculateDataRange()
    {
        // The data range is the same channel-based maximum range, so autorange and zoom-extents
        // agree.
        return this.GetMaximumRange();
    }

    /// <summary>
    /// Set the Max and Min Values of the Custom SciChart Axis to the Min and Max Values of the Channels in <see cref="SingleSurfacePlotViewModel"/>
    /// </summary>
    public override IRange GetMaximumRange()
    {

        // Falls back to the base range unless the data context is a SingleSurfacePlotViewModel
        // with at least one channel series.
        if (this.DataContext is SingleSurfacePlotViewModel vm)
        {
            double max = 0.0;
            double min = 0.0;

            if (vm.RenderableSeriesViewModels.Count > 0)
            {
                var trignoChannels = vm.RenderableSeriesViewModels.Where(rs => rs is TrignoChannelRenderableSeriesViewModel);

                if (trignoChannels.Any())
                {
                    // Null is returned when every channel series is empty.
                    if (trignoChannels.All(s => s.DataSeries.Count == 0))
                    {
                        return null;
                    }
                    // The seed comes from the first non-empty channel series, and the loop below
                    // widens it with every non-empty channel series.
                    var trignoRange = trignoChannels.First(s => s.DataSeries.Count > 0).DataSeries.XRange.AsDoubleRange(); // Take the DataSeries max and min in X-axis
                    max = trignoRange.Max;
                    min = trignoRange.Min;

                    // Example: a channel spanning 0..10 and another channel spanning 4..12 give
                    // DoubleRange(0, 12).
                    foreach (var rsvm in trignoChannels.Where(s => s.DataSeries.Count > 0))
                    {
                        var xRange = rsvm.DataSeries.XRange.AsDoubleRange();
                        if (xRange.Max > max)
                        {
                            max = xRange.Max;
                        }

                        if (xRange.Min < min)
                        {
                            min = xRange.Min;
                        }
                    }

                    return new DoubleRange(min, max);
                }
            }
        }

        return base.GetMaximumRange();
    }

}
