/*
 * A multi-surface stacked plot whose channels stream into uniform-step XY data series.
 * ApplyChannelstoChart makes one series per channel with an X step of one over the sample rate,
 * registers it by channel Guid, and wires the plot's Y axis and legend. Update appends each
 * channel's new samples, gathered across a batch of data dictionaries, to that series.
 * ClearReferences detaches event handlers and empties the channels, plots and series.
 */
using Plotter.Model;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using Plotter.ViewModel.Abstract;
using Plotter.ViewModel.Annotations;
using Plotter.ViewModel.RenderableSeries;
using Plotter.ViewModel.ViewportManagers;
using Plotter.View.Plots.YAxes;
using Plotter.View.Plots;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Plotter.ViewModel.Plots;

namespace Plotter.ViewModel.Plots
{
    public class UniformBaseStackedPlotViewModel : MultiSurfaceStackedPlotViewModel
    {
        #region Constructors

        public UniformBaseStackedPlotViewModel(string name, string plotTitle, CustomViewportManager viewportManager, PlotFactory plotFactory) : base(name, plotTitle, viewportManager, plotFactory)
        {
            View = new MultiSurfaceStackedPlot
            {
                DataContext = this,
            };
            UniformXDataSeriesList = new Dictionary<Guid, UniformXyDataSeries<double>>();
        }

        #endregion Constructors

        #region Properties

        public Dictionary<Guid, UniformXyDataSeries<double>> UniformXDataSeriesList { get; protected set; }

        /// <summary>
        /// History length kept per series, as capacity = sample rate times this; a rate of 2000 and
        /// a length of 5 give 10000 points. Zero or less, including the default -1, leaves the
        /// series unbounded. It is read when channels are applied, so set it before
        /// ApplyChannelstoChart.
        /// </summary>
        public int CachedDataLength { get; set; } = -1;

        #endregion Properties

        #region Methods

        public void ApplyChannelstoChart(int plotIndex, List<IPlotterChannel> channels)
        {
            // Add throws if this plot index already has channels. Each channel Guid must also be
            // new to UniformXDataSeriesList.
            Channels.Add(plotIndex, channels);

            var rSeriesList = new List<IRenderableSeriesViewModel>();
            foreach (var channel in channels)
            {
                UniformXyDataSeries<double> uniformXDataSeries = new UniformXyDataSeries<double>()
                {
                    SeriesName = channel.Name,
                    FifoCapacity = CachedDataLength <= 0 ? null : (int)channel.SampleRate * CachedDataLength,
                    XStep = 1d / channel.SampleRate,
                };

                UniformXDataSeriesList.Add(channel.Guid, uniformXDataSeries);

                TrignoChannelRenderableSeriesViewModel renderableSeries = new TrignoChannelRenderableSeriesViewModel()
                {
                    ChannelGuid = channel.Guid,
                    YAxisId = GetYAxisId(plotIndex),
                    StrokeThickness = 1,
                    Stroke = (Color?)ColorConverter.ConvertFromString("#E9FF67"),
                    DataSeries = uniformXDataSeries,
                };

                rSeriesList.Add(renderableSeries);
            }

            ApplyRenderableSeriesToPlot(plotIndex, rSeriesList);
            InitializeYAxis(plotIndex, channels);
            AddPlotLegend(plotIndex, channels);
            // This goes up once per call, that is once per applied plot, not once per channel.
            _channelCount++;
        }

        public override void ClearReferences()
        {
            foreach (var plot in Plots)
            {
                plot.FullScreen -= OnFullScreen;
                plot.RequestNewEventMarkerEvent -= OnRequestNewEventMarker;
                plot.RequestNewEventMarkerPairEvent -= OnRequestNewEventMarkerPair;
                plot.PropertyChanged -= OnPlotPropertyChanged;
                plot.ClearReferences();
            }

            foreach (var yAxis in YAxes)
            {
                yAxis.MouseDoubleClick -= OnYAxisMouseDoubleClick;
            }

            // Clear datasets
            Channels.Clear();
            Plots.Clear();
            UniformXDataSeriesList.Clear();
        }

        public void Update(Dictionary<Guid, List<double>>[] data)
        {
            // The first update puts the viewport manager into collecting mode.
            if (!ViewportManager.IsCollecting)
            {
                ViewportManager.IsCollecting = true;
            }

            // Guids are flattened across all plots in the order Channels enumerates them.
            Guid[] keysArray = Channels.SelectMany(kvp => kvp.Value).Select(c => c.Guid).ToArray();

            for (int ii = 0; ii < keysArray.Length; ii++)
            {
                Guid channelGuid = keysArray[ii];
                List<double> channelData = new List<double>();

                // Each element of data is one batch. A channel's samples from every batch are
                // joined in order and appended once, and every batch must contain every channel's
                // Guid or the lookup throws.
                for (int currPlot = 0; currPlot < data.Length; currPlot++)
                {
                    foreach (double voltage in data[currPlot][channelGuid])
                    {
                        channelData.Add(voltage);
                    }
                }

                UniformXDataSeriesList[channelGuid].Append(channelData);
            }
        }

        #endregion Methods
    }
}
