/*
 * Shows a list of value pairs as one-hundred-percent stacked bars, one bar position per pair. It
 * also draws a short line annotation at each pair's first-value share of the pair total. The
 * constructor sizes the plot's X range from the pair count, stores colors and labels, then calls
 * ReplaceDataInPlot, which clears and rebuilds both the annotations and the two series. The
 * BarColor setters repaint series already in the plot and rely on the order in which
 * ReplaceDataInPlot adds them: second values at index 0, first values at index 1.
 */
using IxdaVik.BaseClasses;
using Plotter.ViewModel.Plots.BarCharts;
using Plotter.ViewModel.RenderableSeries;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Annotations;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace Plotter.ViewModel.Plots
{
    public class ComparisonBarChartViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Width given to both bar series; each annotation spans 0.8 around its pair index, which
        /// is wider than the bar.
        /// </summary>
        private const double BAR_WIDTH = 0.35;

        private HorizontalStackedBarChartViewModel _plotViewModel;
        private string _label1;
        private string _label2;
        private Color _color1;
        private Color _color2;

        public ComparisonBarChartViewModel(IEnumerable<(double, double)> data,
            Color color1,
            Color color2,
            IEnumerable<string> channelNames,
            string xAxisTitle = "",
            bool showXAxis = false,
            bool showLegend = false,
            string label1 = "Left",
            string label2 = "Right")
        {
            // Must run before ReplaceDataInPlot, which uses PlotViewModel without a null check.
            // The range pads half a unit around pair indices 0 to n-1: three pairs give -0.5 to
            // 2.5, and no pairs give -0.5 to 0.5.
            InitializePlot(-0.5, (data.Count() > 0 ? data.Count() - 1 : 0) + 0.5);
            // Set on the fields rather than through BarColor1/BarColor2 because no series exist
            // yet; ReplaceDataInPlot reads these colors when it builds them.
            _color1 = color1;
            _color2 = color2;

            Label1 = label1;
            Label2 = label2;

            ReplaceDataInPlot(data);
        }

        public HorizontalStackedBarChartViewModel PlotViewModel
        {
            get => _plotViewModel;
            private set
            {
                _plotViewModel = value;
            }
        }

        #region Bindable Properties
        public string Label1
        {
            get => _label1;
            set => SetProperty(ref _label1, value);
        }

        public string Label2
        {
            get => _label2;
            set => SetProperty(ref _label2, value);
        }

        public Color BarColor1
        {
            get => _color1;
            set
            {
                SetProperty(ref _color1, value);

                // Repaints only once both series exist; BarColor1 maps to index 1 because
                // ReplaceDataInPlot adds the second-value series first.
                if (PlotViewModel != null && PlotViewModel.RenderableSeriesViewModels.Count == 2)
                {
                    PlotViewModel.RenderableSeriesViewModels[1].Fill = new SolidColorBrush(_color1);
                }
            }
        }
        public Color BarColor2
        {
            get => _color2;
            set
            {
                SetProperty(ref _color2, value);

                if (PlotViewModel != null && PlotViewModel.RenderableSeriesViewModels.Count == 2)
                {
                    PlotViewModel.RenderableSeriesViewModels[0].Fill = new SolidColorBrush(_color2);
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds fresh series and marker line annotations on each call.
        /// </summary>
        public void ReplaceDataInPlot(IEnumerable<(double, double)> data)
        {
            PlotViewModel.Annotations.Clear();
            UniformXyDataSeries<double> columnSeries1 = new UniformXyDataSeries<double>();
            UniformXyDataSeries<double> columnSeries2 = new UniformXyDataSeries<double>();

            var xVal = 0;
            foreach (var point in data)
            {
                // Each pair appends its value, so the bar for pair n sits at index n.
                columnSeries1.Append(point.Item1);
                // The line's Y is the first value as a percentage of the pair: (30, 10) gives 100
                // * 30 / 40 = 75. When both values are 0 the division gives NaN.
                AddVerticalLineAnnotation(100 * point.Item1 / (point.Item1 + point.Item2), xVal);

                columnSeries2.Append(point.Item2);

                xVal++;
            }
            // One trailing NaN after the last pair keeps the x spacing that sets the bar width.
            columnSeries1.Append(double.NaN);
            columnSeries2.Append(double.NaN);
            // Old series are dropped only after the new data series are filled, and the new series
            // replace them rather than being merged with them.
            PlotViewModel.RenderableSeriesViewModels.Clear();

            //second
            var series1 = new TrignoStackedBarChartRenderableSeriesViewModel()
            {
                DataSeries = columnSeries1,
                StyleKey = "ComparisonBarChartStyle",
                ChannelGuid = System.Guid.NewGuid(),
                YAxisId = PlotViewModel.YAxisId,
                DataPointWidth = BAR_WIDTH,
                IsOneHundredPercent = true,
                Fill = new SolidColorBrush(this.BarColor1),
                ShowLabel = true
            };

            //first
            var series2 = new TrignoStackedBarChartRenderableSeriesViewModel()
            {
                DataSeries = columnSeries2,
                StyleKey = "ComparisonBarChartStyle",
                ChannelGuid = System.Guid.NewGuid(),
                YAxisId = PlotViewModel.YAxisId,
                DataPointWidth = BAR_WIDTH,
                IsOneHundredPercent = true,
                Fill = new SolidColorBrush(this.BarColor2),
                ShowLabel = true
            };

            // This order puts the second-value series at index 0 and the first-value series at
            // index 1, which the BarColor setters rely on.
            PlotViewModel.RenderableSeriesViewModels.Add(series2);
            PlotViewModel.RenderableSeriesViewModels.Add(series1);
        }

        /// <summary>
        /// Adds a segment from pairNo - 0.4 to pairNo + 0.4 at a constant Y of percentage, in data
        /// coordinates on the plot's Y axis; it does nothing when no plot exists.
        /// </summary>
        private void AddVerticalLineAnnotation(double percentage, int pairNo)
        {
            if (PlotViewModel != null)
            {
                var additionViewModel = new LineAnnotationViewModel()
                {
                    StyleKey = "ComparisonLineAnnotationStyle",
                    CoordinateMode = AnnotationCoordinateMode.Absolute,
                    X1 = pairNo - 0.4,
                    X2 = pairNo + 0.4,
                    Y1 = percentage,
                    Y2 = percentage,
                    YAxisId = PlotViewModel.YAxisId,
                    DragDirections = (SciChart.Charting.XyDirection)int.MaxValue
                };

                PlotViewModel.Annotations.Add(additionViewModel);
            }
        }

        /// <summary>
        /// Replaces PlotViewModel with a new bar chart over the given X range; PlotViewModel raises
        /// no change notification.
        /// </summary>
        private void InitializePlot(double xMin, double xMax)
        {
            PlotViewModel = new HorizontalStackedBarChartViewModel(xMin, xMax);
        }
    }
}
