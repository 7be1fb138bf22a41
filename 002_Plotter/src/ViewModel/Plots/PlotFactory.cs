/*
 * Holds chart behavior options as virtual properties that subclasses override, and CreatePlot
 * passes them, together with the plot index, parent stacked plot and id, into a new
 * SingleSurfacePlotViewModel.
 */
using SciChart.Charting;
using SciChart.Charting.Visuals;
using System;

namespace Plotter.ViewModel.Plots;

public class PlotFactory
{
    public virtual bool IsRubberZoomXAxisOnly { get; } = false;
    public virtual bool IsCursorModifierEnabled { get; }

    public virtual XyDirection ZoomPanXyDirection { get; } = XyDirection.XYDirection;

    public virtual bool IsZoomExtentsEnabled { get; } = true;

    public virtual PlotRenderPriority PlotRenderPriority { get; }

    internal SingleSurfacePlotViewModel CreatePlot(int plotIndex, BaseStackedPlotViewModel stackedPlot, Guid plotId)
    {
        RenderPriority renderPriority;
        // Translates the factory's own priority enum into SciChart's RenderPriority. Any other
        // value throws NotImplementedException, so a new enum member needs a case here.
        switch (PlotRenderPriority)
        {
            case PlotRenderPriority.Normal:
                renderPriority = RenderPriority.Normal;
                break;
            case PlotRenderPriority.Low:
                renderPriority = RenderPriority.Low;
                break;
            default:
                throw new NotImplementedException($"Unknown {nameof(PlotRenderPriority)}: {PlotRenderPriority}");
        }

        return new SingleSurfacePlotViewModel(plotIndex, renderPriority, ZoomPanXyDirection, IsRubberZoomXAxisOnly, 
            IsZoomExtentsEnabled, IsCursorModifierEnabled, stackedPlot, plotId);
    }
}
