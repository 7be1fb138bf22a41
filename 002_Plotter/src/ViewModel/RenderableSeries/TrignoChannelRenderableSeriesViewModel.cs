/*
 * A SciChart line series view model that also carries a ChannelGuid.
 */
using System;
using SciChart.Charting.Model.ChartSeries;

namespace Plotter.ViewModel.RenderableSeries
{
	public class TrignoChannelRenderableSeriesViewModel : LineRenderableSeriesViewModel, ITrignoChannelRenderableSeries
	{
        public Guid ChannelGuid { get; set; }
	}
}
