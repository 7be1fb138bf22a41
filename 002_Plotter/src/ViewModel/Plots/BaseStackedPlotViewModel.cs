/*
 * Manages a vertical stack of single-surface plot view models, one per plot index, and spreads
 * shared settings such as the X visible range, pan and zoom modes and Y autoscaling across all of
 * them. Derived classes set the number of charts and build the plots. ApplyChannelstoChart then
 * turns each index's channels into renderable series plus one marker series, hands them to the
 * derived plot, configures that plot's Y axis and adds a legend. The string "yAxis{index}" links
 * series, annotations, axes and the stored Y bounds to a plot. Events from child plots and legend
 * labels are re-raised here for outside subscribers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Plotter.Model;
using Plotter.View.Plots.YAxes;
using Evrelix.Plotter.Utility.PlotData;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using Plotter.ViewModel.Utility;
using System.ComponentModel;
using SciChart.Charting;
using SciChart.Data.Model;
using System.Windows.Media;
using Plotter.ViewModel.RenderableSeries;
using System.Windows.Input;
using System.Linq;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Visuals.Axes;
using Plotter.Events;
using Plotter.ViewModel.Annotations;
using Plotter.ViewModel.Markers;
using Plotter.ViewModel.ViewportManagers;
using Plotter.View.Plots;

namespace Plotter.ViewModel.Plots
{
    public abstract class BaseStackedPlotViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Holds the first Y range computed for each plot index by InitializeYAxis. Later ranges
        /// for the same index are ignored, and GoToYBounds reads these entries back.
        /// </summary>
        private readonly Dictionary<int, DoubleRange> _yAxesBounds;
        private IRange _xAxisVisibleRange;
        /// <summary>
        /// Goes up once per ApplyChannelstoChart call, so it counts plot indexes given channels,
        /// not individual channels.
        /// </summary>
        protected int _channelCount;

        public BaseStackedPlotViewModel(string name, string plotTitle, CustomViewportManager viewportManager, PlotFactory plotFactory)
        {
            _channelCount = 0;
            PlotTitle = plotTitle;
            _yAxesBounds = new Dictionary<int, DoubleRange>();
            Channels = new Dictionary<int, List<IPlotterChannel>>();
            Name = name;
            Plots = [];
            ViewportManager = viewportManager;
            PlotFactory = plotFactory;
            IsPlotExpanded = false;
            InitialMinMax = (-1, -1);
        }

        #region Plot Control Events

        public event EventHandler<FullScreenEvent> FullScreenEvent;
        public event EventHandler<PlotterRequestNewEventMarkerEventArgs> RequestNewEventMarkerEvent;
        public event EventHandler<PlotterRequestNewEventMarkerPairEventArgs> RequestNewEventMarkerPairEvent;
        public event EventHandler<PlotterPlotConfigurationChangedEventArgs> RenderableSeriesVisibilityChangedEvent;

        #endregion

        public Guid PlotId { get; set; }
        public (double Min, double Max) InitialMinMax { 
            get; 
            set; 
        }
        public bool SetMinMax { get; set; }
        /// <summary>
        /// Builds a new flat list from every plot's annotations on each read. Adding to or removing
        /// from the returned list does not change the plots.
        /// </summary>
        public List<IAnnotationViewModel> Annotations
        {
            get
            {
                var returnAnnotations = new List<IAnnotationViewModel>();
                foreach (var plot in Plots)
                {
                    foreach (var annotation in plot.Annotations)
                    {
                        returnAnnotations.Add(annotation);
                    }
                }

                return returnAnnotations;
            }
        }
        /// <summary>
        /// Keyed by plot index. ApplyChannelstoChart uses Dictionary.Add, so a second call with the
        /// same index throws ArgumentException before any series are built.
        /// </summary>
        public Dictionary<int, List<IPlotterChannel>> Channels { get; }
        public string Name { get; }
        public ObservableCollection<SingleSurfacePlotViewModel> Plots { get; }
        public PlotFactory PlotFactory { get; }
        public string PlotTitle { get; }
        /// <summary>
        /// Flattened again on each read. It includes the marker series as well as the channel
        /// series, which is why callers filter by type.
        /// </summary>
        public List<IRenderableSeriesViewModel> RenderableSeries 
        { 
            get 
            { 
                var returnSeries = new List<IRenderableSeriesViewModel>();
                foreach(var plot in Plots)
                {
                    foreach(var series in plot.RenderableSeriesViewModels)
                    {
                        returnSeries.Add(series);
                    }
                }
                return returnSeries;
            }
        }
        public BaseStackedPlot View { get; protected set; }
        public CustomViewportManager ViewportManager { get; }
        public IRange XAxisVisibleRange
        {
            get 
            {
                return _xAxisVisibleRange;
            }

            set
            {
                // IRange is an interface, so this compares references. A new range object with
                // equal bounds still counts as a change and is pushed to every plot.
                if (_xAxisVisibleRange != value)
                {
                    SetProperty(ref _xAxisVisibleRange, value);
                    // Each plot's property change comes back through OnPlotPropertyChanged with
                    // this same reference, and the inequality check then stops the loop.
                    foreach (var plot in Plots)
                    {
                        plot.XAxisVisibleRange = _xAxisVisibleRange;
                    }
                }
            }
        }
        public List<SingleSurfacePlotYAxis> YAxes 
        { 
            get 
            {
                var returnYAxes = new List<SingleSurfacePlotYAxis>();
                foreach(var plot in Plots)
                {
                    foreach(var yAxis in plot.YAxes)
                    {
                        returnYAxes.Add(yAxis);
                    }
                }
                return returnYAxes;
            }
        }
        public bool IsPlotExpanded { get; set; }
        public bool ContextMenuVisibility { get; set; }
        /// <summary>
        /// CopyContent sets this before applying channels, so a derived setter can prepare the
        /// plots that the channels are added to.
        /// </summary>
        public abstract int NumberOfCharts { get; set; }

        #region Event handlers

        /// <summary>
        /// Keeps the stack's X axes in sync: an X range change on any one plot is copied here, and
        /// the setter then copies it to every other plot.
        /// </summary>
        protected void OnPlotPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SingleSurfacePlotViewModel plot = sender as SingleSurfacePlotViewModel;
            switch (e.PropertyName)
            {
                case "XAxisVisibleRange":
                    XAxisVisibleRange = plot.XAxisVisibleRange;
                    break;
                default: 
                    break;
            }
        }

        /// <summary>
        /// Fits the clicked axis once to the data inside the current X range. It does not switch
        /// the axis to permanent autoranging.
        /// </summary>
        protected void OnYAxisMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OneTimeAutoYScale(sender as SingleSurfacePlotYAxis);
        }

        /// <summary>
        /// Passes on the label as the sender, unlike the plot-event handlers below, which
        /// substitute this stacked plot.
        /// </summary>
        private void Label_ChannelVisibilityChangedEvent(object sender, PlotterPlotConfigurationChangedEventArgs e)
        {
            RenderableSeriesVisibilityChangedEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Re-raises with this as the sender, so subscribers see the stacked plot and not the child
        /// plot that fired.
        /// </summary>
        protected void OnFullScreen(object sender, FullScreenEvent e)
        {
            FullScreenEvent?.Invoke(this, e);
        }

        protected void OnRequestNewEventMarker(object sender, PlotterRequestNewEventMarkerEventArgs e)
        {
            RequestNewEventMarkerEvent?.Invoke(this, e);
        }

        protected void OnRequestNewEventMarkerPair(object sender, PlotterRequestNewEventMarkerPairEventArgs e)
        {
            RequestNewEventMarkerPairEvent?.Invoke(this, e);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Stamps the plot's Y axis id before the derived class places the annotation, so for
        /// example plotIndex 2 binds it to "yAxis2".
        /// </summary>
        public void AddAnnotation(int plotIndex, IAnnotationViewModel annotation)
        {
            annotation.YAxisId = GetYAxisId(plotIndex);
            AddAnnotationToPlot(plotIndex, annotation);
        }

        protected abstract void AddAnnotationToPlot(int plotIndex, IAnnotationViewModel annotation);

        /// <summary>
        /// The color string is parsed first by the WPF ColorConverter, so a string it cannot parse
        /// throws before anything is changed. Both the matching series strokes and the matching
        /// legend label brushes are then updated so they show the same color.
        /// </summary>
        public void ApplyColortoChannel(Guid channelGuid, string color)
        {
            var c = (Color)ColorConverter.ConvertFromString(color);
            foreach (var series in RenderableSeries.Where(s => s is TrignoChannelRenderableSeriesViewModel)){
                if((series as TrignoChannelRenderableSeriesViewModel).ChannelGuid == channelGuid)
                {
                    series.Stroke = c;
                }
            }
            foreach(var annotation in Annotations.Where(annotation => annotation is PlotLegendViewModel))
            {
                foreach(var label in (annotation as PlotLegendViewModel).LegendLabels)
                {
                    if (label.ChannelGuid == channelGuid)
                    {
                        label.Color = new SolidColorBrush(c);
                    }
                }
            }
        }

        /// <summary>
        /// The steps must run in this order. AddPlotLegend searches RenderableSeries for series
        /// that are already attached to plots, so the series must be applied first, or the labels
        /// get null series.
        /// </summary>
        public virtual void ApplyChannelstoChart(int plotIndex, List<IPlotterChannel> channels)
        {
            var viewModel = PlotDataDepot.Instance;
            Channels.Add(plotIndex, channels);

            var renderableSeriesList = new List<IRenderableSeriesViewModel>();
            foreach (var c in channels)
            {
                // Data series come from the PlotDataDepot singleton and are looked up by channel
                // Guid.
                var dataSeries = viewModel.GetDataSeries(c.Guid);
                // Every channel starts with the same default stroke. ApplyColortoChannel recolors
                // it later by Guid.
                var renderableSeries = new TrignoChannelRenderableSeriesViewModel()
                {
                    ChannelGuid = c.Guid,
                    YAxisId = GetYAxisId(plotIndex),
                    StrokeThickness = 1,
                    Stroke = (Color)ColorConverter.ConvertFromString("#E9FF67"),
                    DataSeries = dataSeries
                };
                renderableSeriesList.Add(renderableSeries);
            }

            // One marker series per plot, on the same Y axis as its channels. AcceptsUnsortedData
            // lets its X values be stored in any order, and ResetMarkerValues rewrites them from
            // the metadata.
            var markerseries = new MarkersRenderableSeriesViewModel()
            {
                YAxisId = GetYAxisId(plotIndex),
                PointMarker = new Markers.LinePointMarker(),
                DataSeries = new XyDataSeries<double, double>() { AcceptsUnsortedData = true},
                StyleKey = "MarkerSeriesStyle"
            };
            renderableSeriesList.Add(markerseries);

            ApplyRenderableSeriesToPlot(plotIndex, renderableSeriesList);
            InitializeYAxis(plotIndex, channels);
            AddPlotLegend(plotIndex, channels);
            _channelCount++;
        }

        protected abstract void ApplyRenderableSeriesToPlot(int plotIndex, List<IRenderableSeriesViewModel> renderableSeriesList);

        protected SingleSurfacePlotViewModel AddPlotToStack(int plotIndex)
        {
            // Each plot gets a fresh Guid and shares this stack's viewport manager. It also starts
            // from the stack's current X range.
            SingleSurfacePlotViewModel plot = PlotFactory.CreatePlot(plotIndex, this, Guid.NewGuid());
            plot.ContextMenuVisibility = this.ContextMenuVisibility;
            plot.ViewportManager = ViewportManager;
            plot.XAxisVisibleRange = XAxisVisibleRange;

            #region Event Hookup

            // These subscriptions are removed again in ClearReferences.
            plot.FullScreen += OnFullScreen;
            plot.RequestNewEventMarkerEvent += OnRequestNewEventMarker;
            plot.RequestNewEventMarkerPairEvent += OnRequestNewEventMarkerPair;
            plot.PropertyChanged += OnPlotPropertyChanged;

            #endregion

            // Only the first plot added to the stack gets the title annotation.
            if (Plots.Count == 0)
            {
                plot.Annotations.Add(new PlotTitleViewModel(PlotTitle));
            }

            Plots.Add(plot);
            return plot;
        }

        /// <summary>
        /// The axis id follows GetYAxisId, so InitializeYAxis and GoToYBounds can later find the
        /// axis by plot index. Labels are drawn on the left, with all grid lines, bands and ticks
        /// turned off.
        /// </summary>
        protected SingleSurfacePlotYAxis CreateNewYAxis(int plotIndex)
        {
            var yAxis = new SingleSurfacePlotYAxis
            {
                Id = GetYAxisId(plotIndex),
                Width = 45,
                FontSize = 12,
                TitleFontSize = 12,
                // Set a 5% padding on top of Y Axis
                GrowBy = new DoubleRange(0, 0.05),
                DrawLabels = true,
                AxisAlignment = AxisAlignment.Left,
                DrawMinorGridLines = false,
                DrawMinorTicks = false,
                DrawMajorGridLines = false,
                DrawMajorBands = false,
                DrawMajorTicks = false
            };
            return yAxis;
        }

        /// <summary>
        /// Each channel's label is linked to a series by matching DataSeries.SeriesName against the
        /// channel name, not by Guid. The search covers every plot in the stack, the last match
        /// wins, and the label gets null if nothing matches.
        /// </summary>
        protected void AddPlotLegend(int plotIndex, List<IPlotterChannel> channels)
        {
            var legend = CreateNewPlotLegend(plotIndex);
            for (int i = 0; i < channels.Count; i++)
            {
                TrignoChannelRenderableSeriesViewModel renderableSeriesViewModel = null;
                foreach (var rs in RenderableSeries.Where(s => s is TrignoChannelRenderableSeriesViewModel))
                {
                    if (rs.DataSeries.SeriesName.Equals(channels[i].Name))
                    {
                        renderableSeriesViewModel = rs as TrignoChannelRenderableSeriesViewModel;
                    }
                }
                var label = new PlotLegendChannelLabelViewModel(channels[i].Guid, channels[i].Name, renderableSeriesViewModel);
                label.ChannelVisibilityChangedEvent += Label_ChannelVisibilityChangedEvent;
                legend.LegendLabels.Add(label);
            }
            // Goes through AddAnnotation, so the legend is assigned this plot's Y axis id.
            AddAnnotation(plotIndex, legend);
        }

        protected abstract PlotLegendViewModel CreateNewPlotLegend(int plotIndex);

        /// <summary>
        /// Adds the range only when plotIndex is not yet a key, so the first range recorded for a
        /// plot is kept. The empty-dictionary branch gives the same result as the loop.
        /// </summary>
        private void AddYAxisBounds(int plotIndex, DoubleRange range)
        {
            if (_yAxesBounds.Count == 0)
            {
                _yAxesBounds.Add(plotIndex, range);
                return;
            }
            bool exists = false;
            foreach(var kvp in _yAxesBounds)
            {
                if(kvp.Key == plotIndex)
                {
                    exists = true;
                    break;
                }
            }
            if (!exists)
            {
                _yAxesBounds.Add(plotIndex, range);
            }
        }

        public abstract void AddAllPlotsToStack();

        public abstract void SetRowDefinitions();

        public abstract void RemoveAnnotationFromPlot(int plotIndex, Func<IEnumerable<IAnnotationViewModel>, IAnnotationViewModel> getAnnotationToRemove);

        /// <summary>
        /// GetPlotIndexFromYAxisId inverts this by dropping the first five characters, the length
        /// of "yAxis", so "yAxis3" gives 3. The two methods must change together.
        /// </summary>
        protected string GetYAxisId(int plotIndex) => $"yAxis{plotIndex}";

        protected void InitializeYAxis(int plotIndex, List<IPlotterChannel> channels)
        {
            double paddingFactor = 0.05;
            // An empty channel list makes Min throw InvalidOperationException. Example: channel
            // ranges -2..5 and -1..10 give -2..10, and the padding below turns that into -2..10.5.
            var yRange = new DoubleRange(channels.Min(c => c.RangeMin), channels.Max(c => c.RangeMax));
            yRange.Max += yRange.Max * paddingFactor;

            var yAxesCollection = YAxes;
            foreach (var axis in yAxesCollection)
            {
                if (axis.Id == GetYAxisId(plotIndex))
                {
                    // The axis name and title come from the first channel only.
                    axis.Name = GetYAxisId(plotIndex) + channels[0].ChannelType;
                    axis.AxisTitle = channels[0].Unit;
                    axis.AutoRange = AutoRange.Never;
                    axis.VisibleRange = yRange;
                    axis.TextFormatting = "g4";
                    axis.CursorTextFormatting = "n4";
                    axis.MouseDoubleClick += OnYAxisMouseDoubleClick;
                    // Stores a separate DoubleRange object from the one given to the axis as
                    // VisibleRange.
                    AddYAxisBounds(plotIndex, new DoubleRange(yRange.Min, yRange.Max));
                    // Stops at the first axis whose id matches. If no plot has that axis yet,
                    // nothing is set and no bound is recorded.
                    return;
                }
            }
        }

        /// <summary>
        /// Also clears the marker series, since RenderableSeries includes them, and then resets the
        /// shared viewport manager.
        /// </summary>
        public void ClearAllSeriesData()
        {
            foreach (var series in RenderableSeries)
            {
                series.DataSeries = null;
            }
            ViewportManager.Reset();
        }

        /// <summary>
        /// Detaches the handlers attached in AddPlotToStack, InitializeYAxis and AddPlotLegend.
        /// YAxes and Annotations are built from Plots, so they must be walked before Plots.Clear(),
        /// or they would be empty and those handlers would stay attached.
        /// </summary>
        public virtual void ClearReferences()
        {
            foreach (var plot in Plots)
            {
                plot.FullScreen -= OnFullScreen;
                plot.RequestNewEventMarkerEvent -= OnRequestNewEventMarker;
                plot.RequestNewEventMarkerPairEvent -= OnRequestNewEventMarkerPair;
                plot.PropertyChanged -= OnPlotPropertyChanged;
                plot.ClearReferences();
            }
            foreach (var yaxis in YAxes)
            {
                yaxis.MouseDoubleClick -= OnYAxisMouseDoubleClick;
            }
            foreach (var annotation in Annotations.Where(annotation => annotation is PlotLegendViewModel))
            {
                foreach (var label in (annotation as PlotLegendViewModel).LegendLabels)
                {
                    label.ChannelVisibilityChangedEvent -= Label_ChannelVisibilityChangedEvent;
                }
            }
            Channels.Clear();

            Plots.Clear();
        }

        /// <summary>
        /// Turns on Y panning, then restores each axis to the bound recorded for its plot index. An
        /// axis whose plot never received channels has no entry, and the lookup throws
        /// KeyNotFoundException.
        /// </summary>
        public void GoToYBounds()
        {
            foreach(var plot in Plots)
            {
                plot.IsYPanEnabled = true;
            }
            foreach (var yAxis in YAxes)
            {
                var yRange = _yAxesBounds[GetPlotIndexFromYAxisId(yAxis.Id)];
                yAxis.VisibleRange = new DoubleRange(yRange.Min, yRange.Max);
                yAxis.AutoRange = AutoRange.Never;
            }
        }

        public void QuickYAutoScale()
        {
            foreach (var yAxis in YAxes)
            {
                OneTimeAutoYScale(yAxis);
            }
        }

        /// <summary>
        /// Only switches the viewport manager into collecting mode. It is never switched back here.
        /// </summary>
        public void SetPlotsToCollectingMode()
        {
            if(!ViewportManager.IsCollecting)
                ViewportManager.IsCollecting = true;
        }

        /// <summary>
        /// The tests use substring matching and are not exclusive. A selection containing both
        /// "Left" and "Right" ends up panning on the right button, because that block runs later.
        /// "Wheel" turns off zoom-pan, makes the wheel pan along X and enables rubber-band zoom.
        /// </summary>
        public void UpdatePanningInput(string panningSelection)
        {
            if (panningSelection.Contains("Left"))
            {
                foreach(var plot in Plots)
                {
                    plot.IsZoomPanEnabled = true;
                    plot.ZoomPanExecuteOn = ExecuteOn.MouseLeftButton;
                    plot.MouseWheelZoomActionType = ActionType.Zoom;
                }
            }
            if (panningSelection.Contains("Right"))
            {
                foreach (var plot in Plots)
                {
                    plot.IsZoomPanEnabled = true;
                    plot.ZoomPanExecuteOn = ExecuteOn.MouseRightButton;
                    plot.MouseWheelZoomActionType = ActionType.Zoom;
                }
            }
            if (panningSelection.Contains("Wheel"))
            {
                foreach (var plot in Plots)
                {
                    plot.IsZoomPanEnabled = false;
                    plot.MouseWheelZoomXyDirection = XyDirection.XDirection;
                    plot.MouseWheelZoomActionType = ActionType.Pan;
                    plot.IsRubberZoomEnabled = true;
                }
            }
        }

        /// <summary>
        /// In this method the zoom flag controls Y dragging and the pan flag controls Y panning,
        /// for every plot.
        /// </summary>
        public void UpdatePanSelection(bool isPanSelected, bool isZoomSelected)
        {
            foreach (var plot in Plots)
            {
                plot.IsYDragEnabled = isZoomSelected;
                plot.IsYPanEnabled = isPanSelected;
            }
        }

        public void UpdateYAutoScale(bool isAutoRange)
        {
            var axes = YAxes;
            foreach (var yAxis in axes)
            {
                yAxis.AutoRange = isAutoRange ? AutoRange.Always : AutoRange.Never;
            }
        }

        /// <summary>
        /// "Wheel" enables wheel zoom and turns rubber-band zoom off. Any other value enables
        /// rubber-band zoom and makes the wheel pan. This method and UpdatePanningInput both set
        /// MouseWheelZoomActionType, so whichever runs last decides it.
        /// </summary>
        public void UpdateZoomingInput(string zoomingSelection)
        {
            if (zoomingSelection.Contains("Wheel"))
            {
                foreach(var plot in Plots)
                {
                    plot.IsMouseWheelZoomEnabled = true;
                    plot.MouseWheelZoomActionType = ActionType.Zoom;
                    plot.IsRubberZoomEnabled = false;
                }
            }
            else
            {
                foreach (var plot in Plots)
                {
                    plot.IsRubberZoomEnabled = true;
                    plot.MouseWheelZoomActionType = ActionType.Pan;
                }
            }
        }

        private int GetPlotIndexFromYAxisId(string yAxisId) => int.Parse(yAxisId.Remove(0, 5));

        /// <summary>
        /// Takes the union of the windowed Y ranges of every series on this axis, marker series
        /// included, within the current X range. The first series sets min and max. Example: ranges
        /// 1..4 and -2..3 give -2..4. If no series uses the axis, the axis gets 0..0.
        /// </summary>
        private void OneTimeAutoYScale(SingleSurfacePlotYAxis yAxis)
        {
            var min = 0.0;
            var max = 0.0;
            int i = 0;
            foreach (var s in RenderableSeries.Where(flrs => flrs.YAxisId.Equals(yAxis.Id)))
            {
                var dataSetBounds = s.DataSeries.GetWindowedYRange(this.XAxisVisibleRange);

                if (i == 0)
                {
                    min = (double)dataSetBounds.Min;
                    max = (double)dataSetBounds.Max;
                }
                else
                {
                    if ((double)dataSetBounds.Min < min)
                    {
                        min = (double)dataSetBounds.Min;
                    }
                    if ((double)dataSetBounds.Max > max)
                    {
                        max = (double)dataSetBounds.Max;
                    }
                }
                i++;
            }

            yAxis.VisibleRange = new DoubleRange(min, max);
        }

        /// <summary>
        /// Each marker's X value is set back to the timestamp in its metadata. Assigning a clone
        /// then replaces the series' DataSeries with a new object.
        /// </summary>
        public void ResetMarkerValues()
        {
            foreach(var markerSeries in RenderableSeries.Where(s => s is MarkersRenderableSeriesViewModel))
            {
                var dataSeries = (markerSeries.DataSeries as XyDataSeries<double, double>);
                for(int i = 0; i < dataSeries.XValues.Count(); i++)
                {
                    dataSeries.XValues[i] = (dataSeries.Metadata[i] as EventMarkerDataPointMetadata).PlotterEventMarker.TimeStamp;
                }
                markerSeries.DataSeries = dataSeries.Clone();
            }
        }

        /// <summary>
        /// NumberOfCharts is copied first so the copy has its plots before channels are applied.
        /// Channel series, axes and legends are then rebuilt for each plot index. Colors are
        /// carried over through Stroke.ToString(), which gives a "#AARRGGBB" string that
        /// ColorConverter parses back. The copy must not already hold channels for these indexes,
        /// or Channels.Add throws.
        /// </summary>
        public static void CopyContent(BaseStackedPlotViewModel stackedPlot, BaseStackedPlotViewModel stackedPlotCopy)
        {
            stackedPlotCopy.NumberOfCharts = stackedPlot.NumberOfCharts;
            foreach(var (plotIndex, channels) in stackedPlot.Channels)
            {
                stackedPlotCopy.ApplyChannelstoChart(plotIndex, channels);
            }
            foreach(var series in stackedPlot.RenderableSeries.Where(s => s is TrignoChannelRenderableSeriesViewModel))
            {
                stackedPlotCopy.ApplyColortoChannel((series as TrignoChannelRenderableSeriesViewModel).ChannelGuid, series.Stroke.ToString());
            }
        }

        #endregion
    }
}
