/*
 * A SciChart stripe series view model that carries channel, label and name values and can sum the
 * widths of its stripes.
 */
namespace Plotter.ViewModel.RenderableSeries
{
    using SciChart.Charting.Model.ChartSeries;
    using SciChart.Charting.Model.DataSeries;
    using System;

    public class TrignoStripeChartRenderableSeriesViewModel : StripeRenderableSeriesViewModel, ITrignoChannelRenderableSeries
    {
        public Guid ChannelGuid { get; set; }

        public string UnitLabel {  get; set; }

        public string SeriesName { get; set; }

        public double TotalActivated { get; set; }

        /// <summary>
        /// Adds up the distance between X and X1 for every stripe of a
        /// StripeDataSeries&lt;double&gt;; for stripes (1, 3) and (5, 4) that is 2 + 1 = 3. Any
        /// other series type, or none, gives 0.
        /// </summary>
        public double GetTotalActivatedTime()
        {
            var total = 0.0;
            if (DataSeries != null )
            {
                var data = DataSeries as StripeDataSeries<double>;
                if( data != null )
                {
                    for( var i = 0; i < data.XValues.Count; i++ ){
                        total += Math.Abs(data.XValues[ i ] - data.X1Values[ i ]);
                    }

                    // A single NaN endpoint makes the whole sum NaN, so the result falls back to
                    // 0.
                    if (double.IsNaN(total))
                        total = 0;
                }
            }
            return total;
        }
    }
}
