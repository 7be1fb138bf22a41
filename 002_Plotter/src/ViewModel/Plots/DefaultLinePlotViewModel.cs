/*
 * Drives a non-live line plot of per-channel samples, where each series is matched to a channel by
 * its Guid. Data arrives as an array of frames, each mapping a channel Guid to its (x, y) samples.
 * ReplaceDataInPlot reuses or rebuilds the series from the first frame, appends the samples of
 * every frame in order, then sets the visible X range to the extent of the appended x values.
 * Colors and legend names are applied afterwards by channel Guid.
 */
using Plotter.ViewModel.Annotations;
using Plotter.ViewModel.RenderableSeries;
using Plotter.ViewModel.ViewportManagers;
using SciChart.Charting;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Model.DataSeries;
using SciChart.Data.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Plotter.ViewModel.Plots
{
    public class DefaultLinePlotViewModel : BaseLinePlotViewModel
    {
        #region Constructors
        /// <summary>
        /// Wheel zoom acts on X only, rubber-band zoom acts on both axes, and panning uses the left
        /// mouse button; the Y axis id is this plot's PlotId as a string.
        /// </summary>
        public DefaultLinePlotViewModel() : base(0, false)
        {
            IsCursorModifierEnabled = false;
            IsMouseWheelZoomEnabled = true;
            IsRubberZoomEnabled = true;
            IsRubberZoomXAxisOnly = false;
            IsYDragEnabled = true;
            IsYPanEnabled = false;
            IsZoomExtentsEnabled = true;
            IsZoomPanEnabled = true;
            MouseWheelZoomActionType = ActionType.Zoom;
            MouseWheelZoomXyDirection = XyDirection.XDirection;
            RenderableSeriesViewModels = new ObservableCollection<TrignoChannelRenderableSeriesViewModel>();
            XAxisVisibility = Visibility.Visible;
            ZoomPanExecuteOn = ExecuteOn.MouseLeftButton;
            ZoomPanXyDirection = XyDirection.XyDirection;
            YAxisId = PlotId.ToString();
            MouseEventGroupName = "default";
            ContextMenuVisibility = false;

        }

        /// <summary>
        /// Creates no series; only the visible range and the viewport window are set.
        /// </summary>
        public DefaultLinePlotViewModel(double xMin, double xMax) : this()
        {
            InitializeViewportManager(xMin, xMax);
        }
        /// <summary>
        /// The range starts at 0: DefaultLinePlotViewModel(5) shows 0 to 5.
        /// </summary>
        public DefaultLinePlotViewModel(double xMax) : this(0, xMax) { }

            
        public DefaultLinePlotViewModel(Dictionary<Guid, List<(double,double)>>[] data) : this()
        {
            // Replaces the "default" group name with this plot's own id. An empty array leaves the
            // plot with no series and with no viewport manager set here.
            MouseEventGroupName = PlotId.ToString();

            if (data.Length == 0)
            {
                return;
            }
            ReplaceDataInPlot(data);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Built fresh on each read, in series order; ReplaceDataInPlot reads it several times
        /// within one condition.
        /// </summary>
        public List<Guid> ChannelIds
        {
            get
            {
                List<Guid> rVal = new List<Guid>(); 
                foreach(TrignoChannelRenderableSeriesViewModel viewModel in this.RenderableSeriesViewModels)
                {
                    rVal.Add(viewModel.ChannelGuid); 
                }
                return rVal;
            }
        }

        /// <summary>
        /// Sets the stroke of every series with that Guid; an unknown Guid changes nothing.
        /// </summary>
        public void ApplyColorToChannel(Color color, Guid channelId)
        {
            IEnumerable<TrignoChannelRenderableSeriesViewModel> existingViewModels =
                from rs in RenderableSeriesViewModels
                where rs.ChannelGuid==channelId
                select rs;
            if (existingViewModels.Any())
            {
                foreach (TrignoChannelRenderableSeriesViewModel viewModel in existingViewModels)
                {
                    viewModel.Stroke = color;
                }
            }
        }
        
        // Here is the general function to repace data
        public void ReplaceDataInPlot(Dictionary<Guid,List<(double,double)>>[] data)
        {
            if (data.Length == 0)
            {
                return;
            }
            // Existing series are reused only when the first frame holds exactly the current
            // channels; otherwise the series collection is rebuilt from that frame.
            if (this.ChannelIds.Count != 0 && this.ChannelIds.Intersect(data[0].Keys).Count() == this.ChannelIds.Count && data[0].Count == this.ChannelIds.Count)
            {
                foreach (var viewModel in RenderableSeriesViewModels)
                {
                    viewModel.DataSeries.Clear(); // This is necessary as we switch emg frames that have different numbers of channels.
                }
            }
            else
            {
                InitializeRenderableSeries(data[0]); // data[0] is known to exist here.
            }

            // Start at opposite extremes so the first sample sets both; if no frame has samples,
            // they keep these values and are passed on as the range.
            double xMin = double.MaxValue;
            double xMax = double.MinValue;
            foreach (Dictionary<Guid, List<(double, double)>> frame in data)
            {
                // Series come only from the first frame, so a Guid found only in later frames is
                // skipped; a channel present in several frames gets their samples appended one
                // after another.
                foreach ((Guid chanId, List<(double, double)> samples) in frame)
                {
                    IEnumerable<TrignoChannelRenderableSeriesViewModel> existingViewModels =
                        from rs in RenderableSeriesViewModels
                        where rs.ChannelGuid == chanId
                        select rs;
                    if (existingViewModels.Any())
                    {
                        foreach (TrignoChannelRenderableSeriesViewModel viewModel in existingViewModels)
                        {
                            // InitializeRenderableSeries assigns no DataSeries, so a missing or
                            // differently typed data series is replaced here before the first
                            // append.
                            if (viewModel.DataSeries is not XyDataSeries<double, double>)
                            {
                                viewModel.DataSeries = new XyDataSeries<double, double>();
                            }

                            foreach ((double x, double y) in samples)
                            {
                                if (x < xMin)
                                {
                                    xMin = x;
                                }
                                if (x > xMax)
                                {
                                    xMax = x;
                                }
                                (viewModel.DataSeries as XyDataSeries<double, double>).Append(x, y);
                            }
                        }
                    }
                }
            }

            // The visible range runs from the smallest to the largest x appended; the windowed
            // viewport receives only xMax.
            InitializeViewportManager(xMin, xMax);
        }

        /// <summary>
        /// Builds a legend for this plot's Y axis and a label for each name whose Guid matches a
        /// series, pairing the label with the first such series; names without a series are
        /// skipped.
        /// </summary>
        public void SetChannelNames(Dictionary<Guid,string> channelNames)
        {
            PlotLegendViewModel plotLegendViewModel =  new PlotLegendViewModel(YAxisId);
            foreach ((Guid channelId, string channelName) in channelNames)
            {
                IEnumerable<TrignoChannelRenderableSeriesViewModel> existingViewModels =
                    from rs in RenderableSeriesViewModels
                    where rs.ChannelGuid == channelId
                    select rs;
                if (existingViewModels.Any())
                {
                    PlotLegendChannelLabelViewModel channelLabel = 
                        new PlotLegendChannelLabelViewModel(channelId, 
                        channelName,
                        existingViewModels.First());
                }
            }
        }
        #endregion

        #region Private Methods
        private void InitializeViewportManager(double xMin, double xMax)
        {
            XAxisVisibleRange = new DoubleRange(xMin, xMax);
            ViewportManager = new WindowedViewportManager( xMax);
        }

        /// <summary>
        /// Replaces the whole collection with one empty series per channel in the frame, in the
        /// dictionary's enumeration order, each on this plot's Y axis.
        /// </summary>
        private void InitializeRenderableSeries(Dictionary<Guid, List<(double, double)>> frame)
        {
            RenderableSeriesViewModels = new ObservableCollection<TrignoChannelRenderableSeriesViewModel>();
            foreach ((Guid chanId, List<(double, double)> samples) in frame)
            {
                RenderableSeriesViewModels.Add(new TrignoChannelRenderableSeriesViewModel()
                {
                    ChannelGuid = chanId,
                    YAxisId = YAxisId
                });
            }
        }
        #endregion

    }
}
