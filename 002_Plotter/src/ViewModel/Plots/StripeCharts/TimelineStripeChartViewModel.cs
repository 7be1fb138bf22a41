/*
 * Turns per-channel on/off spans into a stripe chart. SetPlotDataFromTimelineData builds a
 * StripeChartPlotViewModel whose X range ends at 100 when the unit label contains '%', or
 * otherwise at the latest span end. It then adds one stripe series per channel, each in its own
 * horizontal band. The info provider and series info classes carry a channel's fill and unit label
 * into hit-test info, and the point label provider prints each stripe's width.
 */
using Plotter.Enums;
using Plotter.Model;
using Plotter.ViewModel.RenderableSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.RenderableSeries;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Plotter.ViewModel.Plots.StripeCharts
{
    public class TimelineStripeChartViewModel: TimelinePlotViewModel
    {
        /// <summary>
        /// Gap kept above and below each band, so channel i spans i + 0.1 to i + 0.9 on Y.
        /// </summary>
        private const double CUSHION = 0.1;

        bool _useCustomYAxis;

        public TimelineStripeChartViewModel(Dictionary<Guid, List<(double on, bool active)>> data, IEnumerable<Color> colors, Dictionary<Guid, String> chanNames, bool showLegend, string unitLabel) : base(data, colors, chanNames, unitLabel)
        {
            // The base constructor has already called SetPlotDataFromTimelineData before this line
            // runs. The plot therefore exists first, and UseCustomYAxis is still false while it is
            // built.
            UseCustomYAxis = showLegend;
        }
        public StripeChartPlotViewModel PlotViewModel { get; private set; }

        public bool UseCustomYAxis
        {
            get => _useCustomYAxis;
            set => SetProperty(ref _useCustomYAxis, value);
        }

        public override void SetPlotDataFromTimelineData()
        {
            // Each call builds a new plot rather than reusing the previous PlotViewModel.
            PlotViewModel = new StripeChartPlotViewModel(0, _unitLabel.Contains('%')? 100 : GetMaxTime());
            PlotViewModel.RenderableSeriesViewModels.Clear();
            int i = 0;
            foreach (var (id, data) in _timelineData)
            {
                // Item1 is a span's start and Item2 its end, as built by PopulateTimelineData. A
                // channel with no active samples holds one (NaN, NaN) pair.
                var onWidths = new double[data.Count];
                var offWidths = new double[data.Count];

                for (int d = 0; d < data.Count; d++)
                {
                    onWidths[d] = data.ElementAt(d).Item1;
                    offWidths[d] = data.ElementAt(d).Item2;
                }

                var brush = new SolidColorBrush(GetColorByIndex(i));

                // i + CUSHION is read before ++i, so channel 0 gets 0.1 to 0.9 and channel 1 gets
                // 1.1 to 1.9. The color was taken with the same i before the increment.
                var set = new StripeDataSeries<double>(onWidths, offWidths, i + CUSHION, (++i) - CUSHION)
                {
                    SeriesName = _names.GetValueOrDefault(id, "Default Name")
                };

                // Channels missing from the names dictionary show as "Default Name".
                var series = new TrignoStripeChartRenderableSeriesViewModel()
                {
                    ChannelGuid = id,
                    DataSeries = set,
                    YAxisId = PlotViewModel.YAxisId,
                    Fill = brush,
                    StyleKey = "TimelineChartStyle",
                    SeriesInfoProvider = new TimelineSeriesInfoProvider(brush, _unitLabel),
                    UnitLabel = _unitLabel,
                    SeriesName = set.SeriesName
                };

                series.TotalActivated = series.GetTotalActivatedTime();

                PlotViewModel.RenderableSeriesViewModels.Add(series);
            }
        }
    }

    public class TimelinePointLabelProvider: IPointLabelProvider
    {
        /// <summary>
        /// Set in OnBeginSeriesDraw. GetLabelText depends on that call coming first for the same
        /// series.
        /// </summary>
        StripeDataSeries<double> _dataSeries;
        public TimelinePointLabelProvider()
        {
            
        }

        public string GetLabelText(IRenderableSeries rSeries, int index, IPointMetadata metadata)
        {
            // The label is end minus start to one decimal place; a stripe from 2.0 to 6.5 reads
            // "4.5".
            return $"{_dataSeries.X1Values[index] - _dataSeries.XValues[index]:F1}";
        }

        public void OnBeginSeriesDraw(IRenderableSeries rSeries)
        {
            _dataSeries = (StripeDataSeries<double>)rSeries.DataSeries;
        }
    }

    public class TimelineSeriesInfoProvider: DefaultSeriesInfoProvider
    {
        readonly Brush _fill;
        readonly string _unitLabel;
        public TimelineSeriesInfoProvider(Brush fill, string unitLabel)
        {
            _fill = fill;
            _unitLabel = unitLabel;
        }

        /// <summary>
        /// A new info object is made for each hit test, carrying this provider's fill and unit
        /// label.
        /// </summary>
        public override SciChart.Charting.Model.ChartData.SeriesInfo GetSeriesInfo(IRenderableSeries rSeries, HitTestInfo hitTestInfo)
        {
            return new TimelineStripeSeriesInfo(rSeries, hitTestInfo, _unitLabel)
            {
                Fill = _fill
            };
        }
    }

    public class TimelineStripeSeriesInfo: SciChart.Charting.Model.ChartData.StripeSeriesInfo
    {
        string _unitLabel;
        public TimelineStripeSeriesInfo(IRenderableSeries rSeries, HitTestInfo hitTestInfo, string unitLabel) : base(rSeries, hitTestInfo)
        {
            UnitLabel = unitLabel;
        }

        /// <summary>
        /// The setter calls OnPropertyChanged so anything bound to UnitLabel sees the new value.
        /// </summary>
        public string UnitLabel
        {
            get => _unitLabel;
            set
            {
                _unitLabel = value;
                OnPropertyChanged(nameof(UnitLabel));
            }
        }
    }
}
