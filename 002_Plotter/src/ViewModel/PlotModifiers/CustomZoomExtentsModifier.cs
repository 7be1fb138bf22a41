/*
 * On a double-click on the chart, resets every axis of the parent surface to its range limit, or
 * to its full data range when no limit is set, padded by that axis's grow-by margins and animated
 * over 500 ms. The modifier only forwards the event. The extension method does the work inside one
 * SuspendUpdates block, so the surface redraws once after all axes are set.
 */
using SciChart.Charting;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Core.Utility.Mouse;
using SciChart.Data.Model;
using System;
using System.Linq;

namespace Plotter.ViewModel.PlotModifiers;

public class CustomZoomExtentsModifier : ChartModifierBase {
    public override void OnModifierDoubleClick(ModifierMouseArgs e) {
        base.OnModifierDoubleClick(e);
        ParentSurface.ZoomExtentsToVisibleRangeLimit();
    }
}

public static class SciChartSurfaceExtensions {
    /// <summary>
    /// Zooms any visible data into view, encapsulates as an extension method
    /// </summary>
    /// <param name="scs">The <see cref="ISciChartSurface"/></param>
    public static void ZoomExtentsToVisibleRangeLimit(this ISciChartSurface scs) {
        using (scs.SuspendUpdates()) {


            foreach (var yAxis in scs.YAxes) {
                // A configured VisibleRangeLimit takes precedence over the range computed from the
                // data.
                var yRange = yAxis.VisibleRangeLimit ?? yAxis.GetMaximumRange();
                // Returning here also skips every remaining axis, including all X axes when a Y
                // axis has no range.
                if (yRange == null) return;
                yRange.GrowBy(yAxis.GrowBy.Min, yAxis.GrowBy.Max);
                yAxis.AnimateVisibleRangeTo(yRange, TimeSpan.FromMilliseconds(500));
            }

            foreach (var xAxis in scs.XAxes) {
                var xRange = xAxis.VisibleRangeLimit  ?? xAxis.GetMaximumRange();
                if (xRange == null) return;
                xRange.GrowBy(xAxis.GrowBy.Min, xAxis.GrowBy.Max);
                xAxis.AnimateVisibleRangeTo(xRange, TimeSpan.FromMilliseconds(500));
            }
        }
    }
}
