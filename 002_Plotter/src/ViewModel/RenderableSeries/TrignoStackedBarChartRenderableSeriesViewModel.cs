/*
 * A SciChart stacked-column series view model that also carries a ChannelGuid.
 */
using System;
using SciChart.Charting.Model.ChartSeries;

namespace Plotter.ViewModel.RenderableSeries
{
	public class TrignoStackedBarChartRenderableSeriesViewModel : StackedColumnRenderableSeriesViewModel, ITrignoChannelRenderableSeries
    {
	    public Guid ChannelGuid { get; set; }
    }
}
