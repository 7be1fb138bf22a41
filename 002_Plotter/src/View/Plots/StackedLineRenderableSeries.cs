/*
 * A fast line series that joins the segments on either side of NaN gaps and draws through
 * StackedLineSeriesDrawingProvider, which blanks points outside the visible Y range.
 */
using SciChart.Charting.Visuals.RenderableSeries;

namespace Plotter.View.Plots
{
    public sealed class StackedLineRenderableSeries : FastLineRenderableSeries
    {
        public StackedLineRenderableSeries()
        {
            this.DrawNaNAs = SciChart.Charting.Visuals.RenderableSeries.LineDrawMode.ClosedLines;
            this.DrawingProviders = new[] { new StackedLineSeriesDrawingProvider(this) };
        }
    }
}
