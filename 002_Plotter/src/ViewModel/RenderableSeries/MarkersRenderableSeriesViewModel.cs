/*
 * A scatter series view model that adds a settable MarkerPlotAnnotationType value to a SciChart
 * XyScatterRenderableSeriesViewModel.
 */
using Plotter.Enums;
using SciChart.Charting.Model.ChartSeries;

namespace Plotter.ViewModel.RenderableSeries
{
    public class MarkersRenderableSeriesViewModel : XyScatterRenderableSeriesViewModel
    {

        public MarkerPlotAnnotationType MarkerPlotAnnotationType { get; set; }
    }
}
