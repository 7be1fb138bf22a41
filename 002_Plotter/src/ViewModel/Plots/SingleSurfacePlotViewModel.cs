/*
 * View model for one chart surface inside a stacked plot. It holds the surface's series,
 * annotations, Y axes, zoom and pan settings and big-number panel, and it builds its own
 * SingleSurfacePlot view. A plot-controls annotation added at construction raises the expand,
 * full-screen and marker-name events, and these handlers rearrange the parent stacked plot's
 * panel. Y-axis range changes are debounced and then reported through PlotConfigurationChanged.
 * Context-menu commands turn the menu's spawn point into an X value and raise marker requests.
 * AddYAxis must run before FireYAxisConfigurationChange, AddBigNumberToPlot or ClearReferences,
 * since these read the axes it stores.
 */
namespace Plotter.ViewModel.Plots;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Evrelix.Plotter.Properties;
using Evrelix.Plotter.Utility.PlotData;
using Events;
using Model;
using SciChart.Charting;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.ViewportManagers;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.Events;
using SciChart.Data.Model;
using View.Plots;
using View.Plots.YAxes;
using ViewModel.Annotations;
using ViewModel.CrossSectional.BigNumber;
using ViewModel.RenderableSeries;
using ViewModel.Utility;

public class SingleSurfacePlotViewModel : BaseSinglePlotViewModel
{
    /// <summary>
    /// Fraction of the span added above the top of the Y range by SetYAxesBounds(). For a data
    /// range of 0 to 100 the top becomes 100 + 100 * 0.05 = 105.
    /// </summary>
    private const double Padding = 0.05;
    private readonly DelegateCommand _addInPlaceEventMarkerCommand;
    private readonly DelegateCommand _addInPlaceEventMarkerPairCommand;
    /// <summary>
    /// Nullable because ClearReferences sets it to null. The expand, full-screen, min/max and
    /// channel-range code all read it through it, so those paths need it set.
    /// </summary>
    private BaseStackedPlotViewModel? _baseStackedPlotViewModel;
    private bool _isMouseWheelZoomEnabled;
    private bool _isRubberZoomEnabled;
    private bool _isYDragEnabled;
    private bool _isYPanEnabled;
    private bool _isZoomPanEnabled;
    private bool _isExpanded;
    private bool _isFullScreen;
    private bool _isExpandEnabled;
    private bool _shouldAlwaysShowXAxis;
    private bool _isBigNumberEnabled;
    private bool _contextMenuVisibility;
    private bool _markerNamesVisibility;
    private string _expandbuttontext;
    private ItemsPanelTemplate _leftAxesPanelTemplate;
    private ActionType _mouseWheelZoomActionType;
    private XyDirection _mouseWheelZoomXyDirection;
    private ItemsPanelTemplate _rightAxesPanelTemplate;
    private IRange _xAxisVisibleRange;
    private Visibility _xAxisVisibility;
    private SciChart.Charting.ChartModifiers.ExecuteOn _zoomPanExecuteOn;
    private XyDirection _zoomPanXyDirection;
    /// <summary>
    /// Holds the most recently added axis, and ClearReferences unhooks the range handler from this
    /// axis alone.
    /// </summary>
    private SingleSurfacePlotYAxis _yAxis;
    private MultiChannelBigNumberViewModel _bigNumberVM;
    /// <summary>
    /// Coalesces bursts of Y visible-range changes into one configuration event. It is created only
    /// in the public constructor.
    /// </summary>
    private DispatcherTimer _debounceTimer;

    /// <summary>
    /// Chains to the private constructor first, so the view, collections and plot controls exist
    /// before the zoom options and the stacked-plot owner are assigned.
    /// </summary>
    public SingleSurfacePlotViewModel(int plotIndex, RenderPriority renderPriority, XyDirection zoomPanXyDirection, bool isRubberZoomXAxisOnly, bool isZoomExtentsEnabled, bool isCursorModifierEnabled, BaseStackedPlotViewModel baseStackedPlotViewModel, Guid plotId)
        : this(plotIndex, renderPriority, plotId)
    {
        this.ZoomPanXyDirection = zoomPanXyDirection;
        this.IsRubberZoomXAxisOnly = isRubberZoomXAxisOnly;
        this.IsZoomExtentsEnabled = isZoomExtentsEnabled;
        this.IsCursorModifierEnabled = isCursorModifierEnabled;
        this._baseStackedPlotViewModel = baseStackedPlotViewModel;

        // Changes the Chrome theme provider object returned by ThemeManager, not just a setting on
        // this surface.
        var theme = ThemeManager.GetThemeProvider("Chrome");
        theme.SciChartBackground = new SolidColorBrush(Colors.WhiteSmoke);
        theme.AxisBandsFill = Colors.White;

        // DispatcherTimer ticks on the dispatcher of the thread that created it, so the debounced
        // event is raised there.
        this._debounceTimer = new DispatcherTimer
        {
            Interval = TimeSpan.FromMilliseconds(300),
        };
        this._debounceTimer.Tick += this.OnDebounceTimerTick;
    }

    public List<Guid> BigNumberChannelIDs { get; set; } = new List<Guid>();

    /// <summary>
    /// Initialises the collections and interaction defaults before creating the view, which
    /// receives this instance. It ends by adding the plot-controls annotation and building the
    /// commands.
    /// </summary>
    private SingleSurfacePlotViewModel(int plotIndex, RenderPriority renderPriority, Guid plotId)
        : base(plotIndex, plotId, true)
    {
        this.Annotations = new ObservableCollection<IAnnotationViewModel>();
        this.RenderableSeriesViewModels = new ObservableCollection<IRenderableSeriesViewModel>();
        this.YAxes = new List<SingleSurfacePlotYAxis>();
        this.BigNumberViewModel = new MultiChannelBigNumberViewModel();
        this.IsMouseWheelZoomEnabled = true;
        this.IsRubberZoomEnabled = true;
        this.IsYDragEnabled = false;
        this.IsYPanEnabled = true;
        this.IsZoomPanEnabled = true;
        this.MouseWheelZoomActionType = ActionType.Zoom;
        this.MouseWheelZoomXyDirection = XyDirection.XDirection;
        this.XAxisVisibility = Visibility.Collapsed;
        this.ShowXAxis = false;
        this.ZoomPanExecuteOn = SciChart.Charting.ChartModifiers.ExecuteOn.MouseLeftButton;
        this.XAxisMajorGridlines = true;
        this.XAxisMinorGridlines = true;
        this.View = new SingleSurfacePlot(this, this.PlotIndex, renderPriority);

        this._expandbuttontext = Resources.Expand;
        this._isExpanded = false;
        this._isFullScreen = false;
        this._isExpandEnabled = true;
        this._isBigNumberEnabled = false;
        this._markerNamesVisibility = true;

        var theme = ThemeManager.GetThemeProvider("Chrome");
        theme.SciChartBackground = new SolidColorBrush(Colors.WhiteSmoke);
        theme.AxisBandsFill = Colors.White;

        // Needs Annotations to exist already, because the controls annotation is added to it.
        this.AddPlotControls();

        _addInPlaceEventMarkerCommand = new DelegateCommand(OnAddInPlaceEventMarker);
        _addInPlaceEventMarkerPairCommand = new DelegateCommand(OnAddInPlaceEventMarkerPair);
    }

    public event EventHandler<FullScreenEvent>? FullScreen;
    public event EventHandler<CanExpandChangedEvent>? CanExpandEvent;
    public event EventHandler<PlotterPlotConfigurationChangedEventArgs> PlotConfigurationChanged;
    public event EventHandler<PlotterRequestNewEventMarkerEventArgs>? RequestNewEventMarkerEvent;
    public event EventHandler<PlotterRequestNewEventMarkerPairEventArgs>? RequestNewEventMarkerPairEvent;

    public ICommand AddInPlaceEventMarkerCommand => _addInPlaceEventMarkerCommand;
    public ICommand AddInPlaceEventMarkerPairCommand => _addInPlaceEventMarkerPairCommand;
    public PlotContainer? Container { get; set; }

    public bool ShowXAxis { get; set; }

    public string ExpandButtonText
    {
        get => _expandbuttontext;
        set => SetProperty(ref _expandbuttontext, value, nameof(ExpandButtonText));
    }

    public bool IsFullScreen
    {
        get => _isFullScreen;
        set
        {
            SetProperty(ref _isFullScreen, value);
        }
    }

    public SingleSurfacePlot View { get; }

    public ObservableCollection<IAnnotationViewModel> Annotations { get; }

    public string FullScreenText => this.IsFullScreen ? Resources.Reset : Resources.FullScreen;

    public bool IsExpandEnabled
    {
        get => _isExpandEnabled;
        set
        {
            SetProperty(ref _isExpandEnabled, value, nameof(IsExpandEnabled));
            // CanExpandEvent is raised on every set, even when the value does not change, so
            // listeners such as the controls annotation are always told the current state.
            CanExpandEvent?.Invoke(this, new CanExpandChangedEvent
            {
                CanExpand = value
            });
        }
    }

    public bool ContextMenuVisibility
    {
        get => _contextMenuVisibility;
        set => SetProperty(ref _contextMenuVisibility, value, nameof(ContextMenuVisibility));
    }

    public bool MarkerNamesVisibility
    {
        get => _markerNamesVisibility;
        set
        {
            // The old value must be compared before SetProperty overwrites the field. Otherwise a
            // real change could not be told apart from a repeat set.
            var wasChanged = value != _markerNamesVisibility;

            SetProperty(ref _markerNamesVisibility, value, nameof(MarkerNamesVisibility));

            if (wasChanged)
            {
                // Reports the new visibility with this plot's id, and only when the value actually
                // changed.
                PlotConfigurationChanged?.Invoke(this, new PlotterPlotConfigurationChangedEventArgs(PlotterPlotConfigurationChangedEventArgs.Action.MarkerVisibilityChanged)
                {
                    ChangedVisibility = value,
                    ChangedPlotGuid = PlotId,
                });
            }
        }
    }

    public bool IsBigNumberEnabled
    {
        get => _isBigNumberEnabled;
        set => SetProperty(ref _isBigNumberEnabled, value);
    }

    public ObservableCollection<IRenderableSeriesViewModel> RenderableSeriesViewModels { get; }

    public ItemsPanelTemplate RightAxesPanelTemplate
    {
        get => _rightAxesPanelTemplate;
        set => SetProperty(ref _rightAxesPanelTemplate, value);
    }

    public List<SingleSurfacePlotYAxis> YAxes { get; }

    public MultiChannelBigNumberViewModel BigNumberViewModel
    {
        get => _bigNumberVM;
        set => SetProperty(ref _bigNumberVM, value);
    }

    private void AddPlotControls()
    {
        var plotControlAnnotation = new PlotControlsAnnotationViewModel();

        // Wires the annotation's buttons to this view model and lets the annotation track whether
        // expanding is allowed. RemovePlotControls undoes each of these subscriptions.
        plotControlAnnotation.ExpandEventHandler += this.OnExpandPlot;
        plotControlAnnotation.FullScreenEventHandler += this.OnFullScreen;
        plotControlAnnotation.ToggleMarkerNamesVisibilityEventHandler += this.OnToggleMarkerNamesVisibility;
        this.CanExpandEvent += plotControlAnnotation.CanExpandChanged;
        this.Annotations.Add(plotControlAnnotation);
    }

    /// <summary>
    /// Reverses every subscription made in AddPlotControls and then drops the annotation, so
    /// neither object keeps the other alive through events.
    /// </summary>
    internal void RemovePlotControls(PlotControlsAnnotationViewModel anno)
    {
        anno.ExpandEventHandler -= this.OnExpandPlot;
        anno.FullScreenEventHandler -= this.OnFullScreen;
        anno.ToggleMarkerNamesVisibilityEventHandler -= this.OnToggleMarkerNamesVisibility;
        this.CanExpandEvent -= anno.CanExpandChanged;
        this.Annotations.Remove(anno);
    }

    public void AddYAxis(SingleSurfacePlotYAxis yAxis)
    {
        // Registers the axis with the chart surface and the YAxes list. It then points every
        // existing annotation at this axis id, so the latest axis becomes the one annotations draw
        // against.
        this._yAxis = yAxis;
        this.View.plotSurface.YAxes.Add(yAxis);
        this.YAxes.Add(yAxis);
        foreach (var annotation in this.Annotations)
        {
            annotation.YAxisId = yAxis.Id;
        }

        yAxis.VisibleRangeChanged += this.YAxis_VisibleRangeChanged;
    }

    /// <summary>
    /// Fires once the ranges have been quiet for the whole 300 ms interval.
    /// </summary>
    private void OnDebounceTimerTick(object? sender, EventArgs e)
    {
        // The timer stops until the next range change restarts it.
        this._debounceTimer.Stop();
        this.FireYAxisConfigurationChange();
    }

    /// <summary>
    /// Each change restarts the countdown. For example, a drag that moves the range every 50 ms
    /// sends one event, 300 ms after the last move.
    /// </summary>
    private void YAxis_VisibleRangeChanged(object? sender, VisibleRangeChangedEventArgs e)
    {
        this._debounceTimer.Stop();
        this._debounceTimer.Start();
    }

    /// <summary>
    /// Reports only the first axis's range, so at least one axis must have been added through
    /// AddYAxis.
    /// </summary>
    private void FireYAxisConfigurationChange()
    {
        var axis = this.YAxes[0];
        var range = axis.VisibleRange.AsDoubleRange();

        this.PlotConfigurationChanged?.Invoke(this, new(PlotterPlotConfigurationChangedEventArgs.Action.YAxisVisibileRangeChanged)
        {
            ChangedPlotGuid = this.PlotId,
            NewRange = (range.Min, range.Max),
        });
    }

    /// <summary>
    /// Switches auto-ranging off first, so SciChart does not override the fixed bounds on the next
    /// redraw. Every axis gets the same range.
    /// </summary>
    public void SetYAxesBounds(double min, double max)
    {
        foreach (var YAxis in YAxes)
        {
            YAxis.AutoRange = AutoRange.Never;
            YAxis.VisibleRange = new DoubleRange(min, max);
        }
    }

    /// <summary>
    /// Derives bounds for each axis from its data. Only the top is padded, and auto-range is left
    /// unchanged.
    /// </summary>
    public void SetYAxesBounds()
    {
        foreach (var YAxis in YAxes)
        {
            // With no data range yet, the configured channel limits are used. For example, min -10
            // and max 10 become -10 to 10.5.
            if (YAxis.DataRange == null)
            {
                (double min, double max) = this.GetChannelMinMax();

                max += max * Padding;
                YAxis.VisibleRange = new DoubleRange(min, max);
            }
            else
            {
                var doubleRange = YAxis.DataRange.AsDoubleRange();
                // The padding is a fraction of the span, unlike the null branch, which pads by a
                // fraction of max itself.
                doubleRange.Max += (doubleRange.Max - doubleRange.Min) * Padding;
                YAxis.VisibleRange = doubleRange;
            }
        }
    }

    /// <summary>
    /// Returns the union of RangeMin and RangeMax across this plot's channels. For example,
    /// channels (0, 5) and (-2, 3) give (-2, 5). It falls back to (-10, 10) when there are no
    /// channels, when the union is empty or inverted, such as (1, 1), or when looking up the
    /// channels throws.
    /// </summary>
    private (double Min, double Max) GetChannelMinMax()
    {
        try
        {
            var rangeMin = -10.0;
            var rangeMax = 10.0;
            var plotChannels = _baseStackedPlotViewModel!.Channels[PlotIndex];

            if (plotChannels.Count > 0)
            {
                rangeMin = plotChannels[0].RangeMin;
                rangeMax = plotChannels[0].RangeMax;

                for (int i = 1; i < plotChannels.Count; i++)
                {
                    if (plotChannels[i].RangeMin < rangeMin)
                    {
                        rangeMin = plotChannels[i].RangeMin;
                    }

                    if (plotChannels[i].RangeMax > rangeMax)
                    {
                        rangeMax = plotChannels[i].RangeMax;
                    }
                }

                if (rangeMin >= rangeMax)
                {
                    rangeMin = -10.0;
                    rangeMax = 10.0;
                }
            }

            return (rangeMin, rangeMax);
        }
        catch (Exception)
        {
            return (-10.0, 10.0);
        }
    }

    /// <summary>
    /// Auto-ranging and Y dragging are mutually exclusive. Dragging is only enabled when the axes
    /// keep a fixed range.
    /// </summary>
    public void UpdateYAutoScale(bool isAutoRange)
    {
        if (isAutoRange)
        {
            this.IsYDragEnabled = false;
            foreach (var YAxis in YAxes)
            {
                YAxis.AutoRange = AutoRange.Always;
            }
        }
        else
        {
            this.IsYDragEnabled = true;
            foreach (var YAxis in YAxes)
            {
                YAxis.AutoRange = AutoRange.Never;
            }
        }
    }

    /// <summary>
    /// Detaches this plot so it can be discarded. It requires an axis added through AddYAxis and a
    /// controls annotation still present in Annotations, since both are used without null checks.
    /// </summary>
    public void ClearReferences()
    {
        _baseStackedPlotViewModel = null;
        FullScreen = null;
        View.DataContext = null;
        this._yAxis.VisibleRangeChanged -= this.YAxis_VisibleRangeChanged;

        var anno = this.Annotations.FirstOrDefault(x => x is PlotControlsAnnotationViewModel) as PlotControlsAnnotationViewModel;
        RemovePlotControls(anno!);
    }

    /// <summary>
    /// Only Trigno channel series are checked, by exact, case-sensitive match on the data series
    /// name. Annotations and marker series are ignored.
    /// </summary>
    public bool ContainsChannelName(string name)
    {
        foreach (var series in this.RenderableSeriesViewModels.Where(s => s is TrignoChannelRenderableSeriesViewModel))
        {
            if (((TrignoChannelRenderableSeriesViewModel)series).DataSeries.SeriesName == name)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Toggles between the expanded view and the normal stacked layout, using _isExpanded as the
    /// current state.
    /// </summary>
    private void OnExpandPlot(object? sender, EventArgs args)
    {
        if (!_isExpanded)
        {
            ExpandPlot();
        }
        else
        {
            ResetPlot();
        }
    }

    private bool CanExpandPlot(object commandParameter)
    {
        return _isExpandEnabled;
    }

    /// <summary>
    /// Maps the pixel where the context menu opened to an X data value through the axis coordinate
    /// calculator. A marker is requested only when that value lies in the range [0, XMax).
    /// </summary>
    private void OnAddInPlaceEventMarker(object commandParamenter)
    {
        double currentMarkerXValue =
        View.XAxis.GetCurrentCoordinateCalculator().GetDataValue(View.ContextMenuSpawnPoint);
        if (PlotDataDepot.Instance.XMax > currentMarkerXValue
            && currentMarkerXValue >= 0)
        {
            RequestNewEventMarkerEvent?.Invoke(this, new(currentMarkerXValue,null));
        }
    }

    /// <summary>
    /// Requests two markers at the same X value, labelled Start and Stop and given fresh Guids. It
    /// then links them by their EventIds, so listeners see both single requests before the pair
    /// request.
    /// </summary>
    private void OnAddInPlaceEventMarkerPair(object commandParamenter)
    {
        double currentMarkerXValue =
        View.XAxis.GetCurrentCoordinateCalculator().GetDataValue(View.ContextMenuSpawnPoint);
        if (PlotDataDepot.Instance.XMax > currentMarkerXValue
            && currentMarkerXValue >= 0)
        {
            Guid startGuid = Guid.NewGuid();
            Guid stopGuid = Guid.NewGuid();
            PlotterRequestNewEventMarkerEventArgs startRequest = new PlotterRequestNewEventMarkerEventArgs(currentMarkerXValue, startGuid, label: Resources.Start);
            PlotterRequestNewEventMarkerEventArgs stopRequest = new PlotterRequestNewEventMarkerEventArgs(currentMarkerXValue, stopGuid, label: Resources.Stop);
            RequestNewEventMarkerEvent?.Invoke(this, startRequest);
            RequestNewEventMarkerEvent?.Invoke(this, stopRequest);
            RequestNewEventMarkerPairEvent?.Invoke(  this, new PlotterRequestNewEventMarkerPairEventArgs(startRequest.EventId!.Value, stopRequest.EventId!.Value, null) );
        }
    }

    /// <summary>
    /// The flag is toggled first so the event carries the new state. The full-screen host is found
    /// by walking three Parent levels up from the stacked view: Grid, Grid, then CustomStackedPlot.
    /// The casts throw if that visual tree differs.
    /// </summary>
    private void OnFullScreen(object? sender, EventArgs args)
    {
        this.IsFullScreen = !this.IsFullScreen;
        var fullScreenEvent = new FullScreenEvent
        {
            isFullScreen = this.IsFullScreen,
            fullscreenplot = (CustomStackedPlot)((_baseStackedPlotViewModel!.View.Parent as Grid)!.Parent as Grid)!.Parent,
            SingleSurfacePlotViewModel = this
        };

        this.FullScreen?.Invoke(this, fullScreenEvent);

        if (this.IsFullScreen)
        {
            this.ExpandPlot();
            this.IsExpandEnabled = false;
        }
        else
        {
            this.ResetPlot();
            // After leaving full screen, expanding is allowed only if the stack holds more than
            // one chart.
            this.IsExpandEnabled = this._baseStackedPlotViewModel.NumberOfCharts > 1;
        }
    }

    /// <summary>
    /// Empties the stacked plot's panel and puts only this plot's Container in it. IsPlotExpanded
    /// is set before SetRowDefinitions, so the rows are rebuilt for the expanded state.
    /// </summary>
    private void ExpandPlot()
    {
        var plotSurface = ((MultiSurfaceStackedPlot)this._baseStackedPlotViewModel!.View).plotSurfacePanel;
        plotSurface.Children.Clear();
        this._baseStackedPlotViewModel.IsPlotExpanded = true;
        plotSurface.Children.Add(Container);
        this._baseStackedPlotViewModel.SetRowDefinitions();
        this._isExpanded = true;
        ExpandButtonText = Resources.Reset;

        // When expanded, this plot shows an X axis if any plot in the stack shows one, because the
        // other plots are no longer on screen.
        if (IsXAxisOnStackedPlot()) {
            XAxisVisibility = Visibility.Visible;
        }
        ViewportManager.AttachSciChartSurface(this.View.plotSurface);
    }

    /// <summary>
    /// Puts every plot back in the stack and restores this plot's own X-axis setting. It also
    /// resets the stacked plot's marker values and asks the surface to redraw.
    /// </summary>
    public void ResetPlot()
    {
        _baseStackedPlotViewModel.AddAllPlotsToStack();
        ExpandButtonText = Resources.Expand;
        _baseStackedPlotViewModel.IsPlotExpanded = false;
        XAxisVisibility = ShowXAxis ? Visibility.Visible : Visibility.Collapsed;
        this._baseStackedPlotViewModel.SetRowDefinitions();
        this._isExpanded = false;
        this._baseStackedPlotViewModel.ResetMarkerValues();
        this.View.plotSurface.InvalidateVisual();
    }

    /// <summary>
    /// Flips the visibility, which may raise PlotConfigurationChanged, and then redraws so the
    /// marker labels follow the new setting at once.
    /// </summary>
    public void OnToggleMarkerNamesVisibility(object? sender, EventArgs args)
    {
        this.MarkerNamesVisibility = !this.MarkerNamesVisibility;
        this.RedrawPlotMarkers();
    }

    /// <summary>
    /// Scans every plot in the parent stack, not just this one.
    /// </summary>
    private bool IsXAxisOnStackedPlot()
    {
        foreach (SingleSurfacePlotViewModel plot in _baseStackedPlotViewModel!.Plots)
        {
            if (plot.ShowXAxis)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Invalidates the surface through the first marker series. RangeMode.None redraws without
    /// rescaling the axes.
    /// </summary>
    public void RedrawPlotMarkers()
    {
        var markerSeries = this.RenderableSeriesViewModels.FirstOrDefault(series => series is MarkersRenderableSeriesViewModel);
        markerSeries?.DataSeries?.InvalidateParentSurface(RangeMode.None, true);
    }

    /// <summary>
    /// Creates one big-number entry for each Trigno channel series, using the series colour and
    /// name, and the first Y axis title as unit. It appends their ids to BigNumberChannelIDs and
    /// replaces BigNumberViewModel, which notifies bindings.
    /// </summary>
    public MultiChannelBigNumberViewModel AddBigNumberToPlot()
    {
        IsBigNumberEnabled = true;

        var bigNumberList = new ObservableCollection<BigNumberViewModel>();

        foreach (var s in RenderableSeriesViewModels.Where(x => x is TrignoChannelRenderableSeriesViewModel)) // get all the series that are added to this plot
        {
            var trignoChannel = (TrignoChannelRenderableSeriesViewModel)s;
            var bignumberViewModel = new BigNumberViewModel(s.Stroke)
            {
                ChannelName = s.DataSeries.SeriesName,
                ChannelId = trignoChannel.ChannelGuid,
                Unit = YAxes[0].AxisTitle,
                ForceNoDecimal = true
            }; // create a new BigNumber view model for each series

            bigNumberList.Add(bignumberViewModel); // add the big number view model to the list

            this.BigNumberChannelIDs.Add(bignumberViewModel.ChannelId);
        }

        // Create a new MultiChannelBigNumberViewModel with the list of
        // BigNumberViewModel objects
        BigNumberViewModel = new MultiChannelBigNumberViewModel(bigNumberList, "myName", "myTitle", Guid.NewGuid(), null)
        {
            IsVisible = true
        };
        return BigNumberViewModel;
    }

    /// <summary>
    /// Applies the stacked plot's initial X range only when its SetMinMax flag is set. Otherwise
    /// the current X range stays.
    /// </summary>
    public void SetInitialMinMax()
    {
        if (_baseStackedPlotViewModel!.SetMinMax)
        {
            XAxisVisibleRange = new DoubleRange(this._baseStackedPlotViewModel!.InitialMinMax.Min,  this._baseStackedPlotViewModel!.InitialMinMax.Max);
        }
    }

    /// <summary>
    /// Goes back through the controls annotation's own handlers, so the toggles flip this plot back
    /// to normal. Full screen is checked first because full screen also expands. First() throws if
    /// the controls annotation has been removed.
    /// </summary>
    public void OnResetPlotSizes()
    {
        if (IsFullScreen)
        {
            var annoPlotControls = this.Annotations.Where(a => a is PlotControlsAnnotationViewModel).First() as PlotControlsAnnotationViewModel;
            annoPlotControls?.OnFullScreen(0); // FullScreen
        }
        else if (this._isExpanded)
        {
            var annoPlotControls = this.Annotations.Where(a => a is PlotControlsAnnotationViewModel).First() as PlotControlsAnnotationViewModel;
            annoPlotControls?.OnExpandPlot(0); // ExpandPlot
        }
    }
}
