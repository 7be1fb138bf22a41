namespace Plotter.View.Plots.YAxes;

using Plotter.ViewModel.Plots;
using SciChart.Charting;
using SciChart.Charting.Services;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Data.Model;
using System;
using System.Linq;

/// <summary>
/// Y axis whose auto range ignores a trailing XyScatterRenderableSeries and snaps to VisibleRange
/// when nothing changed.
/// </summary>
public class SingleSurfacePlotYAxis : NumericAxis
{
    public override IRange CalculateYRange(RenderPassInfo renderPassInfo)
    {
        RenderPassInfo iRenderPassInfo = renderPassInfo;

        // Check if there is more Renderable Series, where the last renderable series is Xy ScatterRenderableSeries.
        // Need to remove the last renderableSeries from the calculation of the range for the Y Axis
        // Because it causes the Limits of the Axis to change to a high value
        if (renderPassInfo.RenderableSeries.Count() > 0 && renderPassInfo.RenderableSeries.Last() is XyScatterRenderableSeries)
        {
            // Trims the last entry from every parallel array so index i still matches across
            // DataSeries, PointSeries, ranges and hashes; all five must lose one entry together.
            iRenderPassInfo = new RenderPassInfo
            {
                DataSeries = renderPassInfo.DataSeries.Take(renderPassInfo.DataSeries.Length - 1).ToArray(),
                IndicesRanges = renderPassInfo.IndicesRanges.Take(renderPassInfo.IndicesRanges.Length - 1).ToArray(),
                PointSeries = renderPassInfo.PointSeries.Take(renderPassInfo.PointSeries.Length - 1).ToArray(),
                RenderableSeries = renderPassInfo.RenderableSeries.Take(renderPassInfo.RenderableSeries.Length - 1).ToArray(),
                ResamplingHashes = renderPassInfo.ResamplingHashes.Take(renderPassInfo.ResamplingHashes.Length - 1).ToArray(),
            };
        }
        IRange range = base.CalculateYRange(iRenderPassInfo);

        // An undefined or null base range falls back to the current VisibleRange, so an empty pass
        // keeps the axis where it is.
        range = (range != null && range.IsDefined) ? this.AdjustRange(range) : VisibleRange;

        // An equal range is swapped for the VisibleRange instance itself, so the axis gets back
        // the object it already holds.
        if (range != null && range.Equals(VisibleRange))
        {
            range = VisibleRange;
        }

        return range;
    }

    /// <summary>
    /// Need to restore method to obtain data range, as it was removed in later version of SciChart (v6 onwards).
    /// This needs refinement in the future when custom axis are used in other plots.
    /// Aim to not use this method
    /// </summary>
    public IRange DataRange
    {
        get { return this.GetMaximumRange(); }
    }

    /// <summary>
    /// Set the Max and Min Values of the Custom SciChart Axis to the Min and Max Values of the Channels in <see cref="SingleSurfacePlotViewModel"/>
    /// </summary>
    public override IRange GetMaximumRange()
    {
        // Only a SingleSurfacePlotViewModel data context gets the channel-based range; any other
        // falls through to the base range.
        if (this.DataContext is SingleSurfacePlotViewModel vm)
        {
            double max = 0.0;
            double min = 0.0;
            var s = vm.RenderableSeriesViewModels.OfType<Plotter.ViewModel.RenderableSeries.TrignoChannelRenderableSeriesViewModel>();
            if (s.Any())
            {
                // All channels empty returns null rather than a zero-width range.
                if (s.All(s => s.DataSeries.Count == 0))
                {
                    return null;
                }

                // Seeds min and max from the first channel holding data, not from 0, so a range of 5..9 is not
                // stretched down to 0.
                var ss = s.First(c => c.DataSeries.Count > 0).DataSeries.YRange.AsDoubleRange();
                max = ss.Max;
                min = ss.Min;

                // Empty channels are skipped here, so their YRange cannot widen the result when
                // another channel holds data.
                foreach (var rsvm in s.Where(c => c.DataSeries.Count > 0))
                {
                    var yRange = rsvm.DataSeries.YRange.AsDoubleRange();
                    if (yRange.Max > max)
                    {
                        max = yRange.Max;
                    }

                    if (yRange.Min < min)
                    {
                        min = yRange.Min;
                    }
                }

                // Example: channels spanning -2..3 and 1..8 give DoubleRange(-2, 8).
                return new DoubleRange(min, max);
            }
        }

        return base.GetMaximumRange();
    }
}
