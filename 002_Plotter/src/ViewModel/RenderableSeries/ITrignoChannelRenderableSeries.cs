/*
 * Extends a SciChart renderable series view model with a settable channel Guid.
 */
using System;

namespace Plotter.ViewModel.RenderableSeries;

public interface ITrignoChannelRenderableSeries : SciChart.Charting.Model.ChartSeries.IRenderableSeriesViewModel
{
    Guid ChannelGuid { get; set; }
}
