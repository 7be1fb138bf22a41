/*
 * Line drawing provider that hides points outside the visible range of the series' Y axis. It
 * draws only when that axis is a SingleSurfacePlotYAxis; for any other axis type nothing is drawn.
 * It rebuilds the render-pass data with a filtered point series and hands it to the base line
 * drawer.
 */
using Plotter.View.Plots.YAxes;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Charting.Visuals.RenderableSeries.DrawingProviders;
using SciChart.Core.Utility;
using SciChart.Data.Model;

namespace Plotter.View.Plots
{
    public class StackedLineSeriesDrawingProvider : LineSeriesDrawingProvider
    {
        public StackedLineSeriesDrawingProvider(BaseRenderableSeries renderableSeries) : base(renderableSeries)
        {
        }

        public override void OnDraw(SciChart.Drawing.Common.IRenderContext2D renderContext, IRenderPassData renderPassData)
        {
            if (this.RenderableSeries.YAxis is SingleSurfacePlotYAxis dpa)
            {
                // A null VisibleRange gives a null range, and FilterPoints then returns the points
                // unchanged.
                DoubleRange yAxisRange = dpa.VisibleRange?.AsDoubleRange();
                RenderPassData renderPassData1 = new RenderPassData(renderPassData.PointRange, renderPassData.XCoordinateCalculator,
                    renderPassData.YCoordinateCalculator, FilterPoints(renderPassData.PointSeries, yAxisRange), renderPassData.ResamplingHash,
                    renderPassData.TransformationStrategy, true);
                base.OnDraw(renderContext, renderPassData1);
            }
        }

        /// <summary>
        /// Keeps the arrays the same length as the input, so positions still line up with
        /// pointSeries.Indexes. Out-of-range points become NaN in both X and Y instead of being
        /// removed. For example, with range 0..10 the Y values [5, 12, 7] become [5, NaN, 7], and
        /// the X value at index 1 also becomes NaN. Both bounds are inclusive, so 0 and 10 are
        /// kept.
        /// </summary>
        private IPointSeries FilterPoints(IPointSeries pointSeries, DoubleRange? yAxisRange)
        {
            if (yAxisRange == null)
            {
                return pointSeries; // No filtering needed if yRange is null
            }
            double[] xFiltered = new double[pointSeries.Count];
            double[] yFiltered = new double[pointSeries.Count];

            for (int i = 0; i < pointSeries.Count; i++)
            {
                var point = pointSeries.YValues[i];
                if (point >= yAxisRange.Min && point <= yAxisRange.Max)
                {
                    xFiltered[i] = pointSeries.XValues[i];
                    yFiltered[i] = pointSeries.YValues[i];
                }
                else
                {
                    xFiltered[i] = double.NaN;
                    yFiltered[i] = double.NaN;
                }
            }
            // Replace original pointSeries with filtered data
            return new Point2DSeries(new SciChart.Data.Model.Values<double>(xFiltered), new Values<double>(yFiltered),
                                        pointSeries.Indexes);
        }
    }
}
