/*
 * A stacked-column series view model that carries a ChannelGuid and a ZeroLine value; ZeroLine
 * raises a change notification through SetValue.
 */
using System;
using SciChart.Charting.Model.ChartSeries;

namespace Plotter.ViewModel.RenderableSeries
{
    public class TrignoBarChartRenderableSeriesViewModel : StackedColumnRenderableSeriesViewModel, ITrignoChannelRenderableSeries
    {
        private IComparable _zeroLine;

        public Guid ChannelGuid { get; set; }

		public TrignoBarChartRenderableSeriesViewModel()
		{
            // Each new instance starts with a ZeroLine of the boxed integer 10, not a double.
            ZeroLine = 10;
        }

        public IComparable ZeroLine
        {
            get => _zeroLine;
            set
            {
                SetValue(ref _zeroLine, value, nameof(ZeroLine));
            }
        }
    }
}
