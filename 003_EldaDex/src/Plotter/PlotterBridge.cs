/*
 * Connects a plotter view model to the host application and to the WPF grid that shows it, turning
 * sensor components and a shared plot configuration into plot collections and forwarding events
 * both ways. Live sessions call ConfigurePlotter and then DefaultPlotConfiguration or
 * ApplyCustomPlotConfiguration; DisplayStaticPlots runs the same pipeline for a recorded trial in
 * post mode. CleanUp tears down between sessions, keeping y-axis limits and color map settings for
 * the next one. The configuration is built from pre-stream choices or received from outside,
 * edited on user changes and rebroadcast. Full screen replaces the grid content with one plot and
 * rebuilds the stored layout on return.
 */
using Evrelix.Plotter.Events;
using Evrelix.Plotter.Utility.MetricsCalculators;
using SolmeLix.DataConverters;
using SolmeLix.Bridge;
using EldaDex.API.Data;
using EldaDex.API.Transforms;
using EldaDex.API.Utility;
using EldaDex.Exceptions;
using EldaDex.Models;
using EldaDex.Plotter.Utility;
using EldaDex.Plotter.View;
using EldaDex.Plotter.ViewModel;
using EldaDex.Settings.Models;
using EldaDex.Settings.ViewModels;
using EldaDex.Utility;
using IxdaVik.Enums;
using IxdaVik.Extensions;
using IxdaVik.MVVM.Overlay;
using Plotter.Enums;
using Plotter.Events;
using Plotter.Interface;
using Plotter.Model;
using Plotter.Models;
using Plotter.Utility.PlotConfiguration;
using Plotter.View.BigNumber;
using Plotter.View.Plots;
using Plotter.View.Plots.YAxes;
using Plotter.ViewModel;
using Plotter.ViewModel.Abstract;
using Plotter.ViewModel.Annotations;
using Plotter.ViewModel.CrossSectional.BarCharts;
using Plotter.ViewModel.CrossSectional.ColorMap;
using Plotter.ViewModel.Plots;
using Plotter.ViewModel.Plots.BarCharts;
using Plotter.ViewModel.Plots.DonutChart;
using Plotter.ViewModel.Plots.StripeCharts;
using Plotter.ViewModel.RenderableSeries;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.VisualXcceleratorEngine;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Core.Extensions;
using SciChart.Data.Model;
using SciChart.Drawing.VisualXcceleratorRasterizer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EldaDex.Events.EventMarkers;
using EldaDex.Events.MetricsTable;
using EldaDex.Events.PlotConfiguration;
using Evrelix.Plotter.Utility.Data;
using Key = System.Windows.Input.Key;
using DoubleExtensions = SciChart.Core.Extensions.DoubleExtensions;

namespace EldaDex.Plotter;
/// <summary>
/// Both raises and handles event marker, metrics table and plot configuration events, so it sits
/// between the plotter view model and whatever owns the markers, tables and configuration.
/// </summary>
public class PlotterBridge : IPlotterModel, IRaiseEventMarkerEvents, IHandleEventMarkersChanged, IRaiseMetricsTableEvents, IHandleMetricsTableChanged, IHandlePlotConfigurationChanged, IRaisePlotConfigurationEvents
{
    /// <summary>
    /// Divisor applied to the configured plot memory budget in GetDataRangeSeconds, so only half
    /// the budget is used to size the post-mode data window.
    /// </summary>
    private const int MEMORY_SCALE_FACTOR = 2;
    /// <summary>
    /// Backing field for IsConfigured; its setter throws if asked to set the value it already
    /// holds, so configure and clean-up calls must alternate.
    /// </summary>
    private bool _isConfigured = false;
    private OverlayViewModel _overlayViewModel;
    private IOverlayTemplateManager _overlayTemplateManager;
    /// <summary>
    /// Settings read in the constructor for the rendering engine and later for cache size, memory
    /// budget and post-mode window limits.
    /// </summary>
    private readonly PlotterSettingsModel _plotterSettings;
    /// <summary>
    /// Set through AddTransformProcessor; threshold transform requests from the view model are run
    /// on it.
    /// </summary>
    private StaticTransformProcessor _transformProcessor;
    /// <summary>
    /// Selected pre-stream plot choices collected by AddPrestreamPlotConfiguration and consumed by
    /// CreatePlotConfigurationFromPreStream.
    /// </summary>
    private List<PreStreamPlotInfo> PreStreamPlotConfig = new List<PreStreamPlotInfo>();
    /// <summary>
    /// Shared plot configuration: read by CreatePlots and DisplayHeatmapForMaize, edited by
    /// PlotterViewModel_OnConfigurationChanged and replaced wholesale by OnPlotConfigurationChanged
    /// or CreatePlotConfigurationFromPreStream.
    /// </summary>
    private MasterBridgePlotConfiguration PlotConfiguration = new MasterBridgePlotConfiguration();
    /// <summary>
    /// Makes OnPlotConfigurationChanged apply a received configuration to existing plots just once
    /// per session; CleanUp resets it.
    /// </summary>
    private bool _loadedPlotConfig = false;
    /// <summary>
    /// Y-axis limits captured from the view model in CleanUp and reapplied when the next plots are
    /// built, either in CreatePlots (collection mode) or DisplayStaticPlots (post mode).
    /// </summary>
    private Dictionary<Guid, ValueTuple<double, double>> _yAxesLimits = new Dictionary<Guid, ValueTuple<double, double>>();
    /// <summary>
    /// Heatmap requests gathered while CreatePlots runs and turned into heatmap windows by
    /// DisplayHeatmapForMaize; ConfigurePlotter resets it to an empty list.
    /// </summary>
    public List<MaizeColorMapPreStreamInfo>? ColorMapInfo { get; set; }
    /// <summary>
    /// Read from the settings singleton on each access, so key rebinding takes effect without
    /// recreating the bridge.
    /// </summary>
    private static EldaDex.Settings.ViewModels.BindingViewModel _keyBindingSettings => MasterBridge.Instance.SettingsManager.KeyActionViewModel;
    /// <summary>
    /// Static, so one calculator instance is shared by every bridge and by each view model
    /// InitializePlotterViewModel creates.
    /// </summary>
    private static readonly Utility.MetricsCalculators.MetricsCalculator _metricsCalculator = new Utility.MetricsCalculators.MetricsCalculator();
    public PlotterBridge(PlotterSettingsModel plotterSettings, PlotterDataSource ds, OverlayViewModel overlayViewModel, IOverlayTemplateManager overlayTemplateManager)
    {
        _overlayViewModel = overlayViewModel;
        _overlayTemplateManager = overlayTemplateManager;
        _plotterSettings = plotterSettings;
        // The rendering engine is restarted only when one of these two settings asks for a
        // non-default mode.
        if (_plotterSettings.ShouldForceDirectX9 || _plotterSettings.IsLowVRAM)
        {
            var settings = VxRenderSettings.GetDefault(isLowMemory: _plotterSettings.IsLowVRAM);
            // Forcing DirectX 9 wins; with only low VRAM set, DirectX mode is disabled.
            settings.DirectXMode = _plotterSettings.ShouldForceDirectX9 ? DirectXMode.DirectX9 : DirectXMode.Disabled;

            // Restarting the engine before the view model and its plots exist means they are
            // created under the new settings.
            VisualXcceleratorEngine.RestartEngine(settings);
            DebugLog.Write("Set SciChart engine settings:\r\n" +
                        "\tIsLowMemory = '{isLowMemory}'\r\n" +
                        "\tDirectXMode = '{directXMode}'",
                        _plotterSettings.IsLowVRAM, settings.DirectXMode);
        }
        // Must run before the assignments below it, since the view model it creates is what the
        // rest of the bridge talks to.
        InitializePlotterViewModel();
        ShouldPlotterOpenWithColorMap = false;
        BigNumberWindowOpen = false;
        _isFullScreen = false;
        _fullScreenBigNumberOpen = false;
        DataSource = ds;
        SetPlotterBridgeOverlays();
        // (-1, -1) stands until UpdateXAxisVisibleRangeFromPlotConfiguration stores a real range.
        InitialMinMax = new ValueTuple<double, double>(-1, -1);
    }
    /// <summary>
    /// Loads a resource dictionary and registers its LoadingDotsTemplate with the overlay template
    /// manager so loading overlays shown for this view model type have a template.
    /// </summary>
    private void SetPlotterBridgeOverlays()
    {

        var resources = new ResourceDictionary();
        resources.Source = new Uri("pack://application:,,,/Evrelix.MasterBridge;component/Utility/Overlay/MasterBridgeOverlays.xaml", UriKind.RelativeOrAbsolute);
        _overlayTemplateManager.AddTemplateSource(new MasterBridgeTemplateSource<EldaDex.Utility.Overlay.LoadingOverlayViewModel>(resources["LoadingDotsTemplate"] as DataTemplate));
    }

    /// <summary>
    /// Creates a fresh plotter view model and subscribes the bridge to its events; Clear
    /// unsubscribes from the old instance and calls this again.
    /// </summary>
    private void InitializePlotterViewModel()
    {
        // The live data cache is configured in minutes but the view model takes seconds, so 5
        // minutes becomes 300.
        PlotterViewModel = new PlotterViewModel(_metricsCalculator, _overlayViewModel, _overlayTemplateManager)
        {
            LiveDataCacheSizeSeconds = _plotterSettings.LiveDataCacheSizeMinutes * 60
        };
        PlotterViewModel.OnFullScreenEvent += PlotterViewModel_OnFullScreenEvent;
        PlotterViewModel.OpenBigNumberEvent += OpenCloseBigNumber;
        PlotterViewModel.OpenEventMarkersEvent += OpenCloseEventMarkers;
        PlotterViewModel.ZeroMoticonEvent += ZeroMoticon;
        PlotterViewModel.ExportBetweenEventMarkersEvent += ExportBetweenEventMarkers;
        // The handler filters on property name, so only ShouldOpenHeatmap changes are mirrored
        // into ShouldPlotterOpenWithColorMap.
        PlotterViewModel.PropertyChanged += PlotterViewModel_OnShouldOpenHeatmapPropertyChanged;
        PlotterViewModel.RequestNewEventMarker += OnPlotterRequestNewEventMarker;
        PlotterViewModel.RequestNewEventMarkerPair += OnPlotterRequestNewEventMarkerPair;
        PlotterViewModel.RequestNewEventMarkerGroup += OnPlotterRequestNewEventMarkerGroup;
        PlotterViewModel.RequestEventMarkerTreeStructureUpdate += OnRequestEventMarkerTreeStructureUpdate;
        PlotterViewModel.RemoveEventMarker += OnRequestRemoveEventMarker;
        PlotterViewModel.RemoveEventMarkerPair += OnRequestRemoveEventMarkerPair;
        PlotterViewModel.RemoveEventMarkerGroup += OnRequestRemoveEventMarkerGroup;
        PlotterViewModel.MetricsTableColumnChanged += OnMetricsTableColumnChanged;
        PlotterViewModel.MetricsTableRowChanged += OnMetricsTableRowChanged;
        PlotterViewModel.OnResetPlotSizesHandler += OnPlotterViewModelResetPlotSizes;
        PlotterViewModel.CreateThresholdTransformEvent += OnCreateThresholdTransformAsync;
        PlotterViewModel.PlotConfigurationChanged += PlotterViewModel_OnConfigurationChanged;
    }

    /// <summary>
    /// Forwards a reset request to the current collections; needs _allPlotCollectionsViewModel to
    /// exist, which holds after plots are added to the view.
    /// </summary>
    private void OnPlotterViewModelResetPlotSizes(object? sender, EventArgs e)
    {
        _allPlotCollectionsViewModel.ResetPlotSizes();
    }

    /// <summary>
    /// Copies the view model's heatmap choice so later plot builds know whether to open with a
    /// color map.
    /// </summary>
    public void PlotterViewModel_OnShouldOpenHeatmapPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(PlotterViewModel.ShouldOpenHeatmap))
        {
            ShouldPlotterOpenWithColorMap = PlotterViewModel.ShouldOpenHeatmap;
        }
    }
    /// <summary>
    /// Set through SetPlotMode; decides whether live charts or post charts are used and where event
    /// marker times come from.
    /// </summary>
    public PlotMode Mode { get; set; }
    public PlotterViewModel PlotterViewModel { get; set; }
    public Grid AllPlots;
    /// <summary>
    /// Default initial window size passed to CreateCustomPlot when callers give none.
    /// </summary>
    private const int INITIAL_WINDOW_SIZE = 10;
    /// <summary>
    /// Layout last built by CreatePlots or passed to ApplyCustomPlotConfiguration, kept so
    /// ResetFromFullScreen can rebuild the same collections.
    /// </summary>
    private List<PlotCollection> _plotCollections;
    /// <summary>
    /// Grid that hosts the plots; set by ConfigurePlotter and used by full-screen, big number and
    /// default configuration code.
    /// </summary>
    private Grid _currentPlotContainer;
    /// <summary>
    /// Current collections view model; replaced on each layout build and on entering or leaving
    /// full screen, and set to null in CleanUp.
    /// </summary>
    private AllPlotCollectionsViewModel _allPlotCollectionsViewModel;
    /// <summary>
    /// True while one plot fills the grid; switches the big number handlers to the full-screen row
    /// layout.
    /// </summary>
    private bool _isFullScreen;
    /// <summary>
    /// Tracks whether the big number row is expanded while in full screen, toggled by
    /// OpenCloseBigNumber.
    /// </summary>
    private bool _fullScreenBigNumberOpen;
    /// <summary>
    /// Color map settings captured in CleanUp and reapplied by DisplayHeatmapForMaize so ordering
    /// and ranges survive a rebuild.
    /// </summary>
    private StackedMaizeColorMapProperties _maizeColorMapProperties;
    /// <summary>
    /// Big number collection captured when entering full screen so it can be placed in the
    /// full-screen grid and reattached afterwards.
    /// </summary>
    private BigNumberCollectionViewModel _bigNumberCollectionViewModel;
    private MasterBridgeEventMarkersViewModel _eventMarkersViewModel;
    private MasterBridgeMetricsTableViewModel _metricsTableViewModel;
    public PlotterDataSource DataSource { get; set; }
    public bool ShouldPlotterOpenWithColorMap { get; set; }
    public bool BigNumberWindowOpen { get; set; }

    /// <summary>
    /// When the big numbers move into their own window during full screen, the in-grid big number
    /// row is collapsed to zero height.
    /// </summary>
    private void BigNumberCollectionViewModel_OpenWindowEvent(object? sender, EventArgs e)
    {
        BigNumberWindowOpen = true;
        if (_isFullScreen && _currentPlotContainer.RowDefinitions.Count > 0)
        {
            if (_currentPlotContainer.RowDefinitions.Count > 0) _currentPlotContainer.RowDefinitions[0].Height = new System.Windows.GridLength(0, GridUnitType.Star);
        }
    }
    /// <summary>
    /// Handles closing of the big number window or collection; the event args tell the sender
    /// whether to put the view back into the plot collection and whether to keep the window status.
    /// </summary>
    private void BigNumberCollectionViewModel_CloseWindowEvent(object? sender, ToggleBigNumberWindowEventArgs e)
    {
        BigNumberWindowOpen = false;
        // Default outside full screen: the view returns to its collection.
        e.PutBackInCollection = true;
        // Only a close coming from the window itself needs the plotter's button state synced.
        if (sender is EldaDex.Plotter.View.BigNumberWindow)
        {
            PlotterViewModel.IsBigNumberOpen = false;
            PlotterViewModel.SetBigNumberButtonText();
        }
        // In full screen there is no collection to return to, so the view is either docked into
        // row 0 of the full-screen grid or flagged to reopen as a window.
        if (_isFullScreen)
        {
            e.PutBackInCollection = false;
            e.KeepWindowStatus = false;
            var bigNumberViewModel = _bigNumberCollectionViewModel;
            // The collection view is detached from its old parent before being added here, since a
            // WPF element can have only one parent.
            if (sender is BigNumberCollectionViewModel)
            {
                bigNumberViewModel.View.ClearCollectionFromParent();
                bigNumberViewModel.View.ResetViewFromWindowToTopBar();
                _currentPlotContainer.Children.Add(bigNumberViewModel.View);
                bigNumberViewModel.View.SetValue(Grid.RowProperty, 0);
                bigNumberViewModel.OpenWindowOnLoad = false;
                // 0.3 star against the plot row's 1 star gives the big numbers about 23% of the
                // height (0.3 / 1.3).
                if (_currentPlotContainer.RowDefinitions.Count > 0) _currentPlotContainer.RowDefinitions[0].Height = new System.Windows.GridLength(0.3, GridUnitType.Star);
            }
            else if (sender is BigNumberWindow)
            {
                // Closing the window in full screen marks it to reopen as a window when loaded.
                bigNumberViewModel.OpenWindowOnLoad = true;
            }
        }
    }
    /// <summary>
    /// Toggles the big numbers: in full screen either the docked row or the separate window,
    /// otherwise through the collections view model; the button text is refreshed in every case.
    /// </summary>
    public void OpenCloseBigNumber(object? sender, EventArgs e)
    {
        if (_isFullScreen)
        {
            // With no window open or pending, the toggle resizes row 0 of the full-screen grid
            // between zero and 0.3 star.
            if (!_bigNumberCollectionViewModel.IsWindowOpen && !_bigNumberCollectionViewModel.OpenWindowOnLoad)
            {
                if (_fullScreenBigNumberOpen)
                {
                    if (_currentPlotContainer.RowDefinitions.Count > 0) _currentPlotContainer.RowDefinitions[0].Height = new System.Windows.GridLength(0, GridUnitType.Star);
                    _fullScreenBigNumberOpen = false;
                    PlotterViewModel.IsBigNumberOpen = false;
                }
                else
                {
                    _bigNumberCollectionViewModel.OpenWindowOnLoad = false;
                    if (_currentPlotContainer.RowDefinitions.Count > 0) _currentPlotContainer.RowDefinitions[0].Height = new System.Windows.GridLength(0.3, GridUnitType.Star);
                    _fullScreenBigNumberOpen = true;
                    PlotterViewModel.IsBigNumberOpen = true;
                }
            }
            else
            {
                // A window is open or pending, so the collection toggles it and reports the
                // resulting open state.
                PlotterViewModel.IsBigNumberOpen = _bigNumberCollectionViewModel.ToggleWindowWhilePlotIsFullScreen();
            }
        }
        else
        {
            // Outside full screen the collections view model flips visibility and returns the new
            // state.
            PlotterViewModel.IsBigNumberOpen = _allPlotCollectionsViewModel.SetBigNumberVisibility();
        }
        PlotterViewModel.SetBigNumberButtonText();
    }
    /// <summary>
    /// Toggles the docked marker and metrics pane, except when both the event marker and metrics
    /// table windows are popped out, where the pane has nothing to show.
    /// </summary>
    public void OpenCloseEventMarkers(object? sender, EventArgs e)
    {
        if (!EventMarkersViewModel.WindowOpen || !_metricsTableViewModel.WindowOpen)
        {
            _allPlotCollectionsViewModel.ToggleMarkerMetricsPaneVisibility(PlotterViewModel.MarkerMetricsPaneOpen);
        }
    }
    /// <summary>
    /// Runs after the event marker view switches between docked and window; the pane reopens when
    /// markers dock back in.
    /// </summary>
    public void PopInOutEventMarkersWindow(object? sender, EventArgs e)
    {
        // WindowOpen true here means the window was just closed and the markers returned, so they
        // are added back to the pane.
        if (EventMarkersViewModel.WindowOpen)
        {
            _allPlotCollectionsViewModel.AddEventMarkers(EventMarkersViewModel);
            _allPlotCollectionsViewModel.ToggleMarkerMetricsPaneVisibility(true);
            PlotterViewModel.MarkerMetricsPaneOpen = true;
            PlotterViewModel.MarkerMetricsPaneEnabled = true;
        }
        else
        {
            // Markers left for their window; the pane is hidden only when the metrics table is
            // also out in its own window.
            _allPlotCollectionsViewModel.RemoveEventMarkers();
            if (!EventMarkersViewModel.WindowOpen && _metricsTableViewModel.WindowOpen)
            {
                _allPlotCollectionsViewModel.ToggleMarkerMetricsPaneVisibility(false);
                PlotterViewModel.MarkerMetricsPaneOpen = false;
                PlotterViewModel.MarkerMetricsPaneEnabled = false;
            }
        }
    }
    /// <summary>
    /// Mirror of PopInOutEventMarkersWindow for the metrics table.
    /// </summary>
    public void PopInOutMetricsTableWindow(object? sender, EventArgs e)
    {
        if (_metricsTableViewModel.WindowOpen)
        {
            _allPlotCollectionsViewModel.AddMetricsTable(_metricsTableViewModel);
            _allPlotCollectionsViewModel.ToggleMarkerMetricsPaneVisibility(true);
            PlotterViewModel.MarkerMetricsPaneOpen = true;
            PlotterViewModel.MarkerMetricsPaneEnabled = true;
        }
        else
        {
            _allPlotCollectionsViewModel.RemoveMetricsTable();
            // Pane hidden only when the event markers are also out in a window.
            if (!_metricsTableViewModel.WindowOpen && EventMarkersViewModel.WindowOpen)
            {
                _allPlotCollectionsViewModel.ToggleMarkerMetricsPaneVisibility(false);
                PlotterViewModel.MarkerMetricsPaneOpen = false;
                PlotterViewModel.MarkerMetricsPaneEnabled = false;
            }
        }
    }
    public void RefreshMetricsTable(object sender, EventArgs args)
    {
        PlotterViewModel.RefreshMetricsTable();
    }
    public void OnOpenPairConverterWindow(object? sender, EventArgs e)
    {
        PlotterViewModel.OpenPairConverterWindow();
    }
    /// <summary>
    /// Casts the bridge-side annotation type to the plotter enum; the two enums must keep matching
    /// numeric values.
    /// </summary>
    private void OnPlotMarkerAnnotationTypeChanged(object? sender, MarkerPlotAnnotationTypeChangedEventArgs e)
    {
        PlotterViewModel.ChangePlotMarkerAnnotationType((global::Plotter.Enums.MarkerPlotAnnotationType)e.MarkerPlotAnnotationType);
    }
    /// <summary>
    /// Subscribes the bridge to a newly created event marker view model; DisplayStaticPlots calls
    /// it after creating one.
    /// </summary>
    private void ResetEventMarkersEvents()
    {
        EventMarkersViewModel.PopInOutWindowEvent += PopInOutEventMarkersWindow;
        EventMarkersViewModel.AddEventMarkerToView += OnRequestNewEventMarker;
        EventMarkersViewModel.AddEventMarkerPairToView += OnRequestNewEventMarkerPair;
        EventMarkersViewModel.AddEventMarkerGroupToView += OnRequestNewEventMarkerGroup;
        EventMarkersViewModel.PairConverterWindowOpen += OnOpenPairConverterWindow;
        EventMarkersViewModel.PlotMarkerAnnotationTypeChangedEvent += OnPlotMarkerAnnotationTypeChanged;
    }
    /// <summary>
    /// Subscribes the bridge to a newly created metrics table view model, as above.
    /// </summary>
    private void ResetMetricsTableEvents()
    {
        _metricsTableViewModel.PopInOutWindowEvent += PopInOutMetricsTableWindow;
        _metricsTableViewModel.RefreshMetricsTableEvent += RefreshMetricsTable;
    }
    /// <summary>
    /// Re-raises the view model's request with the bridge as sender.
    /// </summary>
    public void ZeroMoticon(object? sender, EventArgs e)
    {
        ZeroMoticonEvent?.Invoke(this, e);
    }
    /// <summary>
    /// Wraps each plotter marker in a bridge marker before re-raising, so listeners see bridge
    /// types only.
    /// </summary>
    public void ExportBetweenEventMarkers(object? sender, PlotterEventMarkerEventArgs e)
    {
        ExportBetweenEventMarkersEvent?.Invoke(this, new MasterBridgeEventMarkersEventArgs(e.EventMarkers.Select(m => new MasterBridgeEventMarker(m))));
    }
    public event EventHandler<Events.EventMarkers.RequestNewEventMarkerEventArgs> RequestNewEventMarker;
    public event EventHandler<Events.EventMarkers.RequestDeleteEventMarkerEventArgs> RequestDeleteEventMarker;
    public event EventHandler<Events.EventMarkers.RequestNewEventMarkerPairEventArgs> RequestNewEventMarkerPair;
    public event EventHandler<Events.EventMarkers.RequestDeleteEventMarkerPairEventArgs> RequestDeleteEventMarkerPair;
    public event EventHandler<Events.EventMarkers.RequestNewEventMarkerGroupEventArgs> RequestNewEventMarkerGroup;
    public event EventHandler<Events.EventMarkers.RequestDeleteEventMarkerGroupEventArgs> RequestDeleteEventMarkerGroup;
    public event EventHandler<EventMarkerTreeStructureEventArgs> RequestEventMarkerTreeStructureUpdate;
    public event EventHandler<RequestNewMetricsTableColumnEventArgs> RequestNewMetricsTableColumn;
    public event EventHandler<RequestDeleteMetricsTableColumnEventArgs> RequestDeleteMetricsTableColumn;
    public event EventHandler<RequestNewMetricsTableRowEventArgs> RequestNewMetricsTableRow;
    public event EventHandler<RequestDeleteMetricsTableRowEventArgs> RequestDeleteMetricsTableRow;
    public MasterBridgeEventMarkersViewModel EventMarkersViewModel
    {
        get => this._eventMarkersViewModel;
        private set => this._eventMarkersViewModel = value;
    }
    /// <summary>
    /// X-axis range last applied from a plot configuration; (-1, -1) until one is applied.
    /// </summary>
    public ValueTuple<double, double> InitialMinMax { get; set; }
    /// <summary>
    /// Applies the full-screen switch and then records the new state, so handlers reading
    /// _isFullScreen during the switch still see the old value.
    /// </summary>
    public void PlotterViewModel_OnFullScreenEvent(object? sender, FullScreenEvent e)
    {
        if (e.isFullScreen == false)
        {
            ResetFromFullScreen();
            _isFullScreen = false;
        }
        else
        {
            GoFullScreen(e.fullscreenplot);
            _isFullScreen = true;
        }
    }
    /// <summary>
    /// Replaces the grid content with a single plot, keeping the big number collection so it can
    /// sit in a row above the plot.
    /// </summary>
    public void GoFullScreen(CustomStackedPlot plot)
    {
        // Captured before Clear, which drops the collections' references.
        _bigNumberCollectionViewModel = _allPlotCollectionsViewModel.BigNumberCollectionVM;
        // Grid children and rows are emptied too, since the full-screen layout builds its own
        // rows.
        _allPlotCollectionsViewModel.Clear();
        _currentPlotContainer.Children.Clear();

        _currentPlotContainer.RowDefinitions.Clear();
        // The two-row layout is used only when there are big numbers to show.
        if (_bigNumberCollectionViewModel != null)
        {
            AddBigNumberRowToFullScreenGrid();
        }
        // A new collections view model bound to the same grid hosts only the chosen plot.
        _allPlotCollectionsViewModel = new AllPlotCollectionsViewModel(_currentPlotContainer, new OverlayViewModel());
        _allPlotCollectionsViewModel.AddView(plot, _bigNumberCollectionViewModel != null); // <-- needs to go 'under' the BigNumber row
        // Post mode also shows the event marker and metrics panes, so they are re-added to the new
        // collections.
        if (Mode == PlotMode.Post)
        {
            FullScreenMarkerMetrics();
        }
        PlotterViewModel.PropertyChanged += PlotterViewModel_OnShouldOpenHeatmapPropertyChanged;
    }
    /// <summary>
    /// Rebuilds the normal layout from _plotCollections; passing null for the big number lookup
    /// makes AddPlotsToView reattach the existing big number collection instead of creating one.
    /// </summary>
    public void ResetFromFullScreen()
    {
        _allPlotCollectionsViewModel.Clear(); // This clears references
        // The full-screen rows are removed so the rebuilt layout starts from an empty row set.
        _currentPlotContainer.RowDefinitions.Clear();
        if (Mode == PlotMode.Post)
        {
            // Post mode rebuilds from post charts and re-adds the marker and metrics panes.
            _allPlotCollectionsViewModel = AddPlotsToView(id => GetCustomPostChart(id) as CustomStackedPlot, null, _plotCollections, _currentPlotContainer);
            FullScreenMarkerMetrics();
        }
        // Collection mode rebuilds from live charts; for other modes no collections are rebuilt.
        if (Mode == PlotMode.Collection)
        {
            _allPlotCollectionsViewModel = AddPlotsToView(id => GetCustomChart(id) as CustomStackedPlot, null, _plotCollections, _currentPlotContainer);
        }
        PlotterViewModel.ResetAfterFullScreen();
    }

    /// <summary>
    /// Row 0 holds the big numbers and starts collapsed; row 1 holds the plot at 1 star.
    /// </summary>
    private void AddBigNumberRowToFullScreenGrid()
    {
        var row1 = new RowDefinition();
        var row2 = new RowDefinition();
        row1.Height = new System.Windows.GridLength(0, GridUnitType.Star);
        row1.Name = "BigNumberRow";
        row2.Height = new System.Windows.GridLength(1, GridUnitType.Star);
        _currentPlotContainer.RowDefinitions.Add(row1);
        _currentPlotContainer.RowDefinitions.Add(row2);

        // Row assignment is set even when the view is not added below, so it is in place if the
        // view is docked later.
        _bigNumberCollectionViewModel.View.SetValue(Grid.RowProperty, 0);
        // The view is moved into the grid when no big number window is open, or when one is only
        // pending to open; the button then shows closed because row 0 is collapsed.
        if (!_bigNumberCollectionViewModel.IsWindowOpen || (!_bigNumberCollectionViewModel.IsOpen && _bigNumberCollectionViewModel.OpenWindowOnLoad))
        {
            PlotterViewModel.IsBigNumberOpen = false;
            PlotterViewModel.SetBigNumberButtonText();
            _bigNumberCollectionViewModel.View.ClearCollectionFromParent();
            _currentPlotContainer.Children.Add(_bigNumberCollectionViewModel.View);
        }
    }
    /// <summary>
    /// Docks the event marker and metrics table views unless they are in their own windows, then
    /// restores pane visibility to match the view model.
    /// </summary>
    private void FullScreenMarkerMetrics()
    {
        if (!EventMarkersViewModel.WindowOpen)
            _allPlotCollectionsViewModel.AddEventMarkers(EventMarkersViewModel);
        if (!_metricsTableViewModel.WindowOpen)
            _allPlotCollectionsViewModel.AddMetricsTable(_metricsTableViewModel);
        if (PlotterViewModel.MarkerMetricsPaneOpen)
            _allPlotCollectionsViewModel.ToggleMarkerMetricsPaneVisibility(true);
    }

    public event EventHandler<EventArgs>? ZeroMoticonEvent;
    public event EventHandler<MasterBridgeEventMarkersEventArgs>? ExportBetweenEventMarkersEvent;
    public event EventHandler<PlotConfigurationChangedEventArgs>? PlotConfigurationChanged;
    /// <summary>
    /// Mirrors a user change from the plotter into the shared configuration, then broadcasts the
    /// whole configuration.
    /// </summary>
    private void PlotterViewModel_OnConfigurationChanged(object? sender, PlotterPlotConfigurationChangedEventArgs e)
    {
        switch (e.ActionType)
        {
            case PlotterPlotConfigurationChangedEventArgs.Action.ChannelVisibilityChanged:
                // Only the first plot holding the channel is updated; the break stops the search
                // there.
                foreach (var plot in PlotConfiguration.Plots)
                {
                    if (plot.ChannelGuidVisibility.ContainsKey(e.ChangedChannelGuid))
                    {
                        plot.ChannelGuidVisibility[e.ChangedChannelGuid] = e.ChangedVisibility;
                        break;
                    }
                }
                break;
            // The bounds list is replaced with exactly the two new values, the form later read as
            // a y range.
            case PlotterPlotConfigurationChangedEventArgs.Action.YAxisVisibileRangeChanged:
                foreach (var plot in PlotConfiguration.Plots)
                {
                    if (plot.PlotId == e.ChangedPlotGuid)
                    {
                        plot.YAxisBounds.Clear();
                        plot.YAxisBounds.Add(e.NewRange.Item1);
                        plot.YAxisBounds.Add(e.NewRange.Item2);
                        break;
                    }
                }
                break;
            // X range is configuration-wide rather than per plot.
            case PlotterPlotConfigurationChangedEventArgs.Action.XAxisVisibileRangeChanged:
                PlotConfiguration.LowerXAxisVisibility = e.NewRange.Item1;
                PlotConfiguration.UpperXAxisVisibility = e.NewRange.Item2;
                break;
            case PlotterPlotConfigurationChangedEventArgs.Action.AutoScaleChanged:
                PlotConfiguration.IsAutoScale = e.ChangedAutoScale;
                break;
            // Thresholds arrive as a pair where NaN marks an unused slot; (NaN, 3.5) leaves a
            // single threshold 3.5.
            case PlotterPlotConfigurationChangedEventArgs.Action.YThresholdListChanged:
                foreach (var plot in PlotConfiguration.Plots)
                {
                    if (plot.PlotId == e.ChangedPlotGuid)
                    {
                        plot.YThresholds.Clear();
                        if (!DoubleExtensions.IsNaN(e.NewRange.Item1))
                        {
                            plot.YThresholds.Add(e.NewRange.Item1);
                        }
                        if (!DoubleExtensions.IsNaN(e.NewRange.Item2))
                        {
                            plot.YThresholds.Add(e.NewRange.Item2);
                        }
                        break;
                    }
                }
                break;
            case PlotterPlotConfigurationChangedEventArgs.Action.MarkerVisibilityChanged:
                foreach (var plot in PlotConfiguration.Plots)
                {
                    if (plot.PlotId == e.ChangedPlotGuid)
                    {
                        plot.MarkerNamesVisibility = e.ChangedVisibility;
                        break;
                    }
                }
                break;
        }
        // Raised for every action, including ones no case above matched.
        PlotConfigurationChanged?.Invoke(this, new PlotConfigurationChangedEventArgs(PlotConfiguration));
    }
    /// <summary>
    /// Picks light or dark palettes from the application's Theme resource; when the resource is
    /// missing, the current palettes stay unchanged.
    /// </summary>
    private void CheckTheme()
    {
        if (System.Windows.Application.Current.Resources["Theme"] != null)
        {
            var theme = (string)System.Windows.Application.Current.Resources["Theme"];
            // Any theme value other than LightMode selects the dark variants.
            emgColors = theme == "LightMode" ? emgColorsLM : emgColorsDM;
            triAxialColors = theme == "LightMode" ? triAxialColorsLM : triAxialColorsDM;
            maizeColors = theme == "LightMode" ? maizeColorsLM : maizeColorsDM;
        }
    }
    /// <summary>
    /// Maps 2 to collection and 3 to post; other values leave Mode unchanged but still push it to
    /// the view model.
    /// </summary>
    public void SetPlotMode(int mode)
    {
        switch (mode)
        {
            case 2:
                Mode = PlotMode.Collection;
                break;
            case 3:
                Mode = PlotMode.Post;
                break;
        }
        PlotterViewModel.PlotMode = Mode;
    }
    /// <summary>
    /// Active 16-entry palette used for multi-channel RMS groups when maize colors are requested;
    /// CheckTheme replaces it.
    /// </summary>
    public string[] maizeColors = new[] { "#ff0000", "#f54500", "#e96400", "#db7b00", "#cc8e00", "#bc9f00", "#abad00", "#9aba00", "#88c633", "#75d155", "#60da74", "#47e393", "#27ebb1", "#00f3cd", "#00f9e7", "#00ffff", };
    public string[] maizeColorsDM = new[] { "#ff0000", "#f54500", "#e96400", "#db7b00", "#cc8e00", "#bc9f00", "#abad00", "#9aba00", "#88c633", "#75d155", "#60da74", "#47e393", "#27ebb1", "#00f3cd", "#00f9e7", "#00ffff", };
    public string[] maizeColorsLM = new[] { "#c90000", "#c93200", "#c94d00", "#c96500", "#c97c00", "#b59100", "#b59a00", "#899c00", "#639c00", "#449c00", "#009c39", "#009c51", "#009c6d", "#009c82", "#009c97", "#00acb5", };

    /// <summary>
    /// Active row palette of 32 entries repeating four colors, indexed by row or channel position;
    /// CheckTheme replaces it.
    /// </summary>
    public string[] emgColors = new[] { "#008223", "#006199", "#7400c2", "#d15700", "#008223", "#006199", "#7400c2", "#d15700", "#008223", "#006199", "#7400c2", "#d15700", "#008223", "#006199", "#7400c2", "#d15700", "#008223", "#006199", "#7400c2", "#d15700", "#008223", "#006199", "#7400c2", "#d15700", "#008223", "#006199", "#7400c2", "#d15700", "#008223", "#006199", "#7400c2", "#d15700" };
    /// <summary>
    /// Active palette for three-channel groups; CheckTheme replaces it.
    /// </summary>
    public string[] triAxialColors = new[] { "#b00000", "#f5dd07", "#001cab" };
    public string[] emgColorsDM = new[] { "#67ff90", "#67c7ff", "#c267ff", "#ffa667", "#67ff90", "#67c7ff", "#c267ff", "#ffa667", "#67ff90", "#67c7ff", "#c267ff", "#ffa667", "#67ff90", "#67c7ff", "#c267ff", "#ffa667", "#67ff90", "#67c7ff", "#c267ff", "#ffa667", "#67ff90", "#67c7ff", "#c267ff", "#ffa667", "#67ff90", "#67c7ff", "#c267ff", "#ffa667", "#67ff90", "#67c7ff", "#c267ff", "#ffa667" };
    public string[] triAxialColorsDM = new[] { "#ff2121", "#e1ff00", "#1c41ff" };
    public string[] emgColorsLM = new[] { "#008223", "#006199", "#7400c2", "#d15700", "#008223", "#006199", "#7400c2", "#d15700", "#008223", "#006199", "#7400c2", "#d15700", "#008223", "#006199", "#7400c2", "#d15700", "#008223", "#006199", "#7400c2", "#d15700", "#008223", "#006199", "#7400c2", "#d15700", "#008223", "#006199", "#7400c2", "#d15700", "#008223", "#006199", "#7400c2", "#d15700" };
    public string[] triAxialColorsLM = new[] { "#B00000", "#BC8700", "#001CAB" };
    // 6 Colors: 4 from Maize colors and 2 from WiredAnalog inputs
    public string[] wiredAnalogInputColorsDM = new[] { "#67ff90", "#67c7ff", "#c267ff", "#ffa667", "#e36056", "#fcf4a4", "#67ff90", "#67c7ff", "#c267ff", "#ffa667", "#e36056", "#fcf4a4" };
    /// <summary>
    /// Twelve entries repeating six colors, indexed by row in CreateChartsForChannels when wired
    /// analog colors are requested.
    /// </summary>
    public string[] wiredAnalogInputColorsLM = new[] { "#008223", "#006199", "#7400C2", "#D15700", "#83201A", "#A16B0B", "#008223", "#006199", "#7400C2", "#D15700", "#83201A", "#A16B0B" };
    /// <summary>
    /// Caps redraw rate when many plots are shown: 17 plots across all stacks set 100 on each, 16
    /// or fewer set null, leaving rendering uncapped.
    /// </summary>
    private void SetMaxFrameRate()
    {
        var totalPlots = PlotterViewModel.customPlots.Sum(plot => plot.PlotViewModel.Plots.Count);
        int? frameRate = totalPlots > 16 ? 100 : null;
        PlotterViewModel.customPlots
            .SelectMany(stackedPlot => stackedPlot.PlotViewModel.Plots)
            .ToList()
            .ForEach(plot => plot.MaxFrameRate = frameRate);
    }
    /// <summary>
    /// A set of channels drawn together on one chart row, keyed by channel GUID with a visibility
    /// flag each.
    /// </summary>
    private class ChannelGrouping
    {
        /// <summary>
        /// When true the group accepts no further channels; it does not limit how many channels can
        /// be placed in it directly.
        /// </summary>
        private readonly bool _shouldBeSingle;
        public Dictionary<Guid, bool> ChannelVisibility { get; } = new Dictionary<Guid, bool>();
        public ChannelGrouping(string channelType, string unit, bool customSingle = false)
        {
            ChannelType = channelType;
            Unit = unit;
            // EMG and RMS channel types, or an explicit request, make the group closed to merging.
            _shouldBeSingle = (customSingle || channelType.Contains("EMG")) || channelType.Contains("RMS");
        }

        public string ChannelType { get; }
        public string Unit { get; set; }
        /// <summary>
        /// Single means exactly one channel, so a customSingle RMS group holding four channels is
        /// not single.
        /// </summary>
        public bool IsSingle => ChannelVisibility.Count == 1;
        /// <summary>
        /// A fresh list copied from the dictionary keys, so callers can index it without touching
        /// the dictionary.
        /// </summary>
        public List<Guid> ChannelGuids => [.. ChannelVisibility.Keys];
        public bool BigNumberEnabled { get; set; }

        /// <summary>
        /// Open groups take channels with the same unit and channel type; for example a second
        /// channel of the same type in the same unit joins the first.
        /// </summary>
        public bool CanChannelBeAddedToGroup(IPlotterChannel channel)
        {
            return !_shouldBeSingle
                && channel.Unit == Unit
                && channel.ChannelType == ChannelType;
        }
    }
    /// <summary>
    /// Places the channel into the first group that accepts it, or appends a new one-channel group;
    /// adding a GUID already in the accepting group throws ArgumentException.
    /// </summary>
    private static void AddChannelToGroups(List<ChannelGrouping> groups, IPlotterChannel channel, Guid channelGuid, bool channelVisibility = true)
    {
        var matchFound = true;
        foreach (var group in groups)
        {
            {
                if (group.CanChannelBeAddedToGroup(channel))
                {
                    group.ChannelVisibility.Add(channelGuid, channelVisibility);
                    // A group with more than one channel has big numbers turned off.
                    group.BigNumberEnabled = false;
                    matchFound = false;
                    break;
                }
            }
        }
        // matchFound stays true only when no group accepted the channel.
        if (matchFound)
        {
            groups.Add(CreateNewChannelGrouping(channelGuid, channel));
        }
    }

    /// <summary>
    /// Incoming live data is dropped until ConfigurePlotter has run, so updates never reach an
    /// unconfigured view model.
    /// </summary>
    internal void CollectionDataReadyDelegate(object? sender, YTDataReadyEventArgs e)
    {
        if (!IsConfigured) return;

        PlotterViewModel.Update(e.YTData);
    }
    /// <summary>
    /// Convenience overload that gives the collections a new, separate overlay.
    /// </summary>
    private AllPlotCollectionsViewModel AddPlotsToView(Func<string, CustomStackedPlot> getPlotById, Func<string, global::Plotter.View.BigNumber.BigNumberView>? getBigNumberById, List<PlotCollection> plotCollections, Grid plotGrid)
    {
        return AddPlotsToView(getPlotById, getBigNumberById, plotCollections, plotGrid, new OverlayViewModel());
    }
    /// <summary>
    /// Builds a collections view model on the grid's UI thread: Avanti collections first, then
    /// Maize, then big numbers, resolving each plot id through the lookups passed in.
    /// </summary>
    private AllPlotCollectionsViewModel AddPlotsToView(Func<string, CustomStackedPlot> getPlotById, Func<string, global::Plotter.View.BigNumber.BigNumberView>? getBigNumberById, List<PlotCollection> plotCollections, Grid plotGrid, OverlayViewModel overlay)
    {
        return plotGrid.Dispatcher.Invoke(() =>
        {
            var allPlotCollections = new AllPlotCollectionsViewModel(plotGrid, overlay);
            // hacky on purpose
            // working on getting rid of these partially outdated distinctions between different types of plots;
            var avantiPlotCollections = plotCollections
                .Where(collection => collection.Type == PlotCollectionType.Avanti)
                .ToList();
            // Each plot id in a collection is resolved through getPlotById in stored order.
            var avantiPlots = GetPlotCollectionViewModels<AvantiPlotCollectionViewModel>(
                getPlotById: getPlotById,
                getNewCollectionViewModel: numPlots => new AvantiPlotCollectionViewModel(numPlots),
                plotCollection: avantiPlotCollections);
            // A layout with more than one Avanti collection is rejected with an exception.
            if (avantiPlots.Count > 1)
                throw new Exception("Multiple (>1) avanti plot collections detected, at most only one collection is supported.");
            foreach (var avantiPlotCollectionViewModel in avantiPlots)
            {
                allPlotCollections.AddPlotCollection(avantiPlotCollectionViewModel);
            }

            var maizePlotCollections = plotCollections
                .Where(collection => collection.Type == PlotCollectionType.Maize)
                .ToList();
            var maizePlots = GetPlotCollectionViewModels<MaizePlotCollectionViewModel>(
                getPlotById: getPlotById,
                getNewCollectionViewModel: numPlots => new MaizePlotCollectionViewModel(numPlots),
                plotCollection: maizePlotCollections);
            foreach (var maizePlotCollectionViewModel in maizePlots)
            {
                allPlotCollections.AddPlotCollection(maizePlotCollectionViewModel);
            }

            // No big number lookup means a rebuild, so the existing big number collection, if any,
            // is reattached as the active one.
            if (getBigNumberById == null)
            {
                if (_bigNumberCollectionViewModel != null)
                {
                    allPlotCollections.AddActiveBigNumberCollection(_bigNumberCollectionViewModel);
                }
                return allPlotCollections;
            }
            var bigNumberCollections = plotCollections
                .Where(collection => collection.Type == PlotCollectionType.BigNumber)
                .ToList();
            // One big number view model per big number collection; the factory ignores the plot
            // count it is given.
            var bigNumberPlots = GetBigNumberCollectionViewModels<BigNumberCollectionViewModel>(
                getPlotById: getBigNumberById,
                getNewCollectionViewModel: numPlots => new BigNumberCollectionViewModel(),
                plotCollection: bigNumberCollections);
            foreach (var bigNumberwindowViewModel in bigNumberPlots)
            {
                // The view models take their plots from PlotterViewModel.bigNumberPlots, and are
                // skipped entirely while that is null.
                if (PlotterViewModel.bigNumberPlots != null)
                {
                    bigNumberwindowViewModel.SetPlots(PlotterViewModel.bigNumberPlots);
                    bigNumberwindowViewModel.CloseWindowEvent += BigNumberCollectionViewModel_CloseWindowEvent;
                    bigNumberwindowViewModel.OpenWindowEvent += BigNumberCollectionViewModel_OpenWindowEvent;
                    // An open big number window before a rebuild is reopened when the new
                    // collection loads.
                    if (BigNumberWindowOpen) { bigNumberwindowViewModel.OpenWindowOnLoad = true; };
                    allPlotCollections.AddBigNumberCollection(bigNumberwindowViewModel);
                }

            }
            return allPlotCollections;
        });
    }
    /// <summary>
    /// Turns the heatmap requests gathered by CreatePlots into heatmap windows, limited to the
    /// smallest MaxColorMaps among them and never more than 6.
    /// </summary>
    private void DisplayHeatmapForMaize()
    {
        if (ColorMapInfo == null || ColorMapInfo.Count == 0) return;

        var _maxLegends = 6;

        foreach (MaizeColorMapPreStreamInfo colormap in ColorMapInfo)
        {
            // Any selected entry switches on color map opening for the plotter.
            if (colormap.IsSelected) ShouldPlotterOpenWithColorMap = true;
            if (colormap.MaxColorMaps < _maxLegends)
                _maxLegends = colormap.MaxColorMaps;

        }
        // Counts windows created so the limit computed above is enforced.
        int created = 0;
        foreach (MaizeColorMapPreStreamInfo colormap in ColorMapInfo)
        {

            // When opening with a color map, the loop stops at the first unselected entry, so
            // later entries are not created even if selected.
            if (ShouldPlotterOpenWithColorMap && !colormap.IsSelected)
            {
                break;
            }
            if (created < _maxLegends)
            {
                // Window creation runs on the UI thread because it builds WPF content.
                Application.Current.Dispatcher.Invoke(() => PlotterViewModel.CreateHeatmapWindow(colormap.Component, ShouldPlotterOpenWithColorMap, colormap.ChannelIndices, colormap.PlotId));
                created++;
                // Copies y bounds from the matching configuration into the new heatmap's color
                // range when the bounds list has at least two values, using its minimum and
                // maximum.
                var plotToUpdate = PlotterViewModel.Heatmaps.PlotViewModels.Where(h => h.PlotId == colormap.PlotId);
                var config = PlotConfiguration.Plots.Where(p => p.PlotId == colormap.PlotId);
                if (plotToUpdate != null && plotToUpdate.Count() > 0 && (config != null && config.Count() > 0))
                {
                    var temp = config.First();
                    var heatmap = plotToUpdate.First();
                    if (temp.YAxisBounds.Count > 1)
                        heatmap.MinMax = new DoubleRange(temp.YAxisBounds.Min(), temp.YAxisBounds.Max());
                }
            }
        }

        if (_maizeColorMapProperties != null)
        {
            //ensures that the user's previous color map order stays the same when the window is open/when streaming begins after the clean up
            PlotterViewModel.SetColorMapProperties(_maizeColorMapProperties);

        }
    }
    /// <summary>
    /// Queues a heatmap request for DisplayHeatmapForMaize rather than creating the window
    /// immediately.
    /// </summary>
    private void CreateHeatmapForMaize(IPlotterComponent comp, int[] heatmapChannelIndices, Guid plotId)
    {
        ColorMapInfo ??= new List<MaizeColorMapPreStreamInfo>();
        // Requests are selected only in collection or post mode.
        bool open = Mode == PlotMode.Collection || Mode == PlotMode.Post ? true : false;
        int max = 6; // Hard coded at 6 maxLegends we should not display more then 6
        MaizeColorMapPreStreamInfo maizeColormap = new MaizeColorMapPreStreamInfo()
        {
            Component = comp,
            IsSelected = open,
            ChannelIndices = heatmapChannelIndices,
            MaxColorMaps = max,
            PlotId = plotId
        };
        ColorMapInfo.Add(maizeColormap);
    }
    /// <summary>
    /// Builds plots, bar charts, big numbers and heatmap requests for each component from the
    /// shared configuration, and returns the plot id layout grouped into Maize, Avanti and big
    /// number collections.
    /// </summary>
    private List<PlotCollection> CreatePlots(List<IPlotterComponent> components, int initialWindowSize)
    {
        //For loading done in previous versions
        PlotterViewModel.CanCreateEventMarkers = true;
        var plotCollections = new List<PlotCollection>();
        var avantiPlotCollection = new PlotCollection(PlotCollectionType.Avanti);
        var bigNumberPlotCollection = new PlotCollection(PlotCollectionType.BigNumber);
        // Counts components with at least one displayed channel; it forms the plot ids such as "2"
        // or "2-3".
        int compCount = 0;
        int stackedPlotCount = 0;
        List<Guid> usedChannelIds = new();
        // Skipped components do not advance compCount, so ids are numbered over displayed
        // components only.
        foreach (var comp in components)
        {

            if (comp.Channels.All((chan) => chan.DisplayChannel == false))
            {
                continue;
            }
            // Only displayed channels are registered with the data depot, sized by the live cache
            // seconds.
            var displayedChannels = comp.Channels.Where(chan => chan.DisplayChannel).ToList();

            PlotterViewModel.DataDepot.AddNewChannels(displayedChannels, PlotterViewModel.LiveDataCacheSizeSeconds);
            // All channels of the component, displayed or not, are used to find configurations
            // that touch it.
            var auxPlotChannelIds = new List<Guid>();
            foreach (var chan in comp.Channels)
            {
                auxPlotChannelIds.Add(chan.Guid);
            }

            // Bar charts come from configured Bar plots sharing at least one channel with this
            // component.
            var EMGBarPlots = PlotConfiguration.Plots.Where(p => p.Type == PlotType.Bar && p.ChannelGuidVisibility.Keys.Intersect(auxPlotChannelIds).Count() > 0);
            foreach (var plot in EMGBarPlots ?? new List<MasterBridgePlot>())
            {
                var selectChannels = new List<IPlotterChannel>();
                foreach (var chanConfig in plot.ChannelGuidVisibility)
                {
                    // Only channels marked visible in the bar plot configuration are charted.
                    if (chanConfig.Value) selectChannels.Add(comp.Channels.Find(c => c.Guid == chanConfig.Key));
                }
                // Refreshed before reading emgColors so the bar chart gets the current theme.
                CheckTheme();
                PlotterViewModel.CreateBarChartCollection(selectChannels, comp.Name, emgColors, plot.PlotId, plot.YThresholds);
            }

            // Each configured StripeChart touching this component becomes one multi-channel big
            // number readout.
            var StripeCharts = PlotConfiguration.Plots.Where(p => p.Type == PlotType.StripeChart && p.ChannelGuidVisibility.Keys.Intersect(auxPlotChannelIds).Count() > 0);
            foreach (var plot in StripeCharts ?? new List<MasterBridgePlot>())
            {
                var foundFirstVisible = false;
                List<Guid> channelIds = new List<Guid>();
                List<string> plotNames = new();
                List<string> units = new();
                List<bool> forceNoDecimals = new();
                foreach (var (chanId, visible) in plot.ChannelGuidVisibility)
                {
                    if (visible)
                    {
                        // The plot id is registered in the big number collection once, at the
                        // first visible channel.
                        if (!foundFirstVisible)
                        {
                            bigNumberPlotCollection.PlotIds.Add(plot.PlotId.ToString());
                            foundFirstVisible = true;
                        }
                        // Throws InvalidOperationException if a visible configured channel is not
                        // on this component.
                        var chan = comp.Channels.Where(c => c.Guid == chanId).First();
                        channelIds.Add(chanId);
                        units.Add(chan.Unit);
                        // For Params components of these types, and for some named channels,
                        // values are shown without decimals.
                        if ((comp.DeviceSource == DeviceSource.Params) && ((comp.Type == 120) || (comp.Type == 5) || (comp.Type == 11) || (chan.InternalName == "Resp. Rate") || (chan.ChannelType == "FeO2") || (chan.ChannelType == "VO2"))) {
                            forceNoDecimals.Add(true);
                        }
                        else {
                            forceNoDecimals.Add(false);
                        }
                        // Some long channel names get short labels on the readout; all others keep
                        // their own name.
                        if (chan.Name == "Fraction of Expired Oxygen")
                            plotNames.Add("FeO2");
                        else if (chan.Name == "Maximum Utilizable Oxygen" || chan.Name == "VO2 Absolute")
                            plotNames.Add("VO2");
                        else if (chan.Name == "Saturated Hemoglobin")
                            plotNames.Add("SmO2");
                        else if (chan.Name == "Total Hemoglobin Concentration")
                            plotNames.Add("Thb");
                        else
                            plotNames.Add(chan.Name);
                    }
                }
                // The plot id string doubles as plot name, linking the readout to the id stored in
                // the big number collection.
                CreateBigNumberPlot(comp, channelIds, plotNames, comp.Name, units, plot.PlotId.ToString(), forceNoDecimals, plot.PlotId);

                // Params components of type 4 also get in-stream calibration using their Progress
                // channel.
                if (comp.DeviceSource == DeviceSource.Params && comp.Type == 4)
                {
                    try
                    {
                        // First throws when there is no Progress channel; the empty catch then
                        // leaves calibration unset and plot creation continues.
                        var progressChannel = comp.Channels.Where(chan=>chan.ChannelType.Contains("Progress")).First();
                        SetInStreamCalibrationChannel(plot.PlotId, comp.Channels.Where(chan => !chan.ChannelType.Contains("Progress") && !chan.ChannelType.Contains("BreathState")).ToList(), progressChannel);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Maize path: non-Params voltage input components with at least 16 non-Calibrate
            // channels get heatmaps and a Maize collection instead of an Avanti plot.
            if (comp.Type == SensorType.VoltageInput && comp.Channels.Where(c=>!c.InternalName.Contains("Calibrate")).Count()>=16 && comp.DeviceSource!=DeviceSource.Params)
            {
                var isVoltageIntuptData = false;
                // Sized for the 16 channels a heatmap needs; filled with each channel's index
                // within comp.Channels.
                var heatmapIndices = new int[16];
                // Calibrate channels take precedence for the heatmap; RMS channels are tried only
                // if no Calibrate heatmap was made.
                if (comp.Channels.Exists(c => c.InternalName.Contains("Calibrate")))
                {
                    var heatmapChannels = comp.Channels.Where(chan => chan.InternalName.Contains("Calibrate")).ToList();
                    // Heatmap is best displayed on the maize window so we won't support if it's all present but not in the structure we want should we need to in the future.
                    // If we change that design we'll need to come back here and fix this since we're using a collection not channel naming convention identifier       
                    var isheatmap = PlotConfiguration.Plots.Where(p => p.ChannelGuidVisibility.Keys.Contains(heatmapChannels.First().Guid) && p.Type == PlotType.Heatmap);
                    if (heatmapChannels.Count == 16 && isheatmap.Count() > 0) //if were using heatmap length is going to be 16 {must also use params and voltgage input sensor}
                    {
                        for (int i = 0; i < heatmapChannels.Count; i++)
                        {
                            // Indices are positions in the full channel list, so the heatmap can
                            // address channels by index.
                            heatmapIndices[i] = comp.Channels.IndexOf(heatmapChannels[i]);
                        }
                        isVoltageIntuptData = true;
                        CreateHeatmapForMaize(comp, heatmapIndices, isheatmap.Where(h => h.ChannelGuidVisibility.ContainsKey(heatmapChannels[0].Guid)).First().PlotId);
                    }
                }
                // Fallback heatmap source built from RMS channels that are not Calibrate channels.
                if (comp.Channels.Exists(c => c.InternalName.Contains("RMS")))
                {
                    var heatmapChannels = comp.Channels.Where(chan => chan.InternalName.Contains("RMS") && !chan.InternalName.Contains("Calibrate")).ToList();
                    if (!isVoltageIntuptData)
                    {
                        var isheatmap = PlotConfiguration.Plots.Where(p => p.ChannelGuidVisibility.Keys.Contains(heatmapChannels.First().Guid) && p.Type == PlotType.Heatmap);
                        if (heatmapChannels.Count == 16 && isheatmap.Count() > 0) //if were using heatmap length is going to be 16 {must also use params and voltgage input sensor}
                        {
                            for (int i = 0; i < heatmapChannels.Count; i++)
                            {
                                heatmapIndices[i] = comp.Channels.IndexOf(heatmapChannels[i]);
                            }
                            CreateHeatmapForMaize(comp, heatmapIndices, isheatmap.Where(h => h.ChannelGuidVisibility.ContainsKey(heatmapChannels[0].Guid)).First().PlotId);
                        }
                    }
                }

                // Groups the component's channels by ChannelType so each type can be laid out by
                // its own rule.
                var groupPairs = new Dictionary<string, List<IPlotterChannel>>();
                foreach (var chan in comp.Channels)
                {
                    if (!groupPairs.ContainsKey(chan.ChannelType))
                    {
                        groupPairs[chan.ChannelType] = new List<IPlotterChannel>();
                    }
                    groupPairs[chan.ChannelType].Add(chan);
                }
                var graphCount = 0;

                // Collects plot ids for this component's Maize collection.
                var plotCollec = new PlotCollection(PlotCollectionType.Maize);
                var groups = new List<ChannelGrouping>();
                foreach (var (chanType, chanGroup) in groupPairs)
                {
                    bool rmsAndShouldSkip = false; //workaround...
                    foreach (var chain in chanGroup)
                    {
                        // A type group is laid out only if at least one of its channels is in a
                        // configured stacked plot.
                        rmsAndShouldSkip = PlotConfiguration.ContainsChannelInStackedPlots(chain.Guid);
                        if (rmsAndShouldSkip)
                        {
                            break;
                        }
                    }

                    // Groups with no displayed channel or no channel in any stacked plot are
                    // skipped.
                    if (chanGroup.Count(c => c.DisplayChannel) == 0 || !rmsAndShouldSkip)
                        continue;

                    if (chanType.Contains("RMS")) //group all rms values of all shown on avanti display
                    //note hides emg data if rms is not active 
                    {
                        // RMS charts follow configured stacked line plots whose channels are all
                        // displayed RMS channels.
                        var displayedRmsChannels = chanGroup.Where(c => c.DisplayChannel).ToArray();

                        var displayedChannelIds = new List<Guid>();
                        foreach (var chan in displayedRmsChannels)
                        {
                            displayedChannelIds.Add(chan.Guid);
                        }

                        if (displayedRmsChannels.Length == 0)
                            continue;
                        //beg plot configuration
                        var rmsPlots = PlotConfiguration.Plots.Where(p => p.Type == PlotType.StackedLinePlot && p.ChannelGuidVisibility.Keys.Count() == displayedChannelIds.Intersect(p.ChannelGuidVisibility.Keys).Count());
                        // Each matching configured plot becomes one RMS group on its own row,
                        // keeping the configured visibility of each channel.
                        foreach (var rmsPlot in rmsPlots)
                        {


                            var groupRms = new ChannelGrouping("RMS", "", customSingle: true);
                            var configInfo = false;
                            foreach (var (configChannelGuid, visible) in rmsPlot.ChannelGuidVisibility)
                            {
                                // Cannot fail: the filter above keeps only configurations whose
                                // channels are all in displayedChannelIds.
                                var channel = displayedRmsChannels.First(c => c.Guid == configChannelGuid);
                                if (!configInfo)
                                {
                                    // The group takes the unit of its first configured channel.
                                    groupRms.Unit = channel.Unit;
                                    configInfo = true;
                                }
                                groupRms.ChannelVisibility.Add(configChannelGuid, visible);
                            }
                            groups.Add(groupRms);
                        }
                        //end plot configuration

                    }
                    else if (chanType == "EMG")  //if type has multiple EMG chan group by colors
                    {
                        // Raw EMG is laid out only when the component has no RMS channel type.
                        if (!groupPairs.Keys.Any(type => type.Contains("RMS")))
                        {
                            // Sixteen EMG channels are split into 4 plots of 4 channels; plots are
                            // created from the last to the first, so ids are stored as "n-4",
                            // "n-3", "n-2", "n-1".
                            var numPlots = 4;
                            var numChannels = 4;
                            for (var plotIdx = numPlots - 1; plotIdx >= 0; plotIdx--)
                            {
                                var graphTitle = $"{compCount}-{plotIdx + 1}";
                                int active = 0;
                                for (var chanIdx = 0; chanIdx < numChannels; chanIdx++)
                                {
                                    // Plot plotIdx covers channels plotIdx*4 to plotIdx*4+3; a
                                    // plot is created only if one of them is displayed, sized to
                                    // the displayed count.
                                    int offset = plotIdx * numChannels + chanIdx;
                                    if (comp.Channels[offset].DisplayChannel)
                                    {
                                        active++;
                                    }
                                }
                                if (active != 0)
                                {
                                    plotCollec.PlotIds.Add(graphTitle);
                                    CreateCustomPlot(graphTitle, comp.Name, initialWindowSize);
                                    SetNumberofCharts(graphTitle, active);
                                }
                            }

                            // Second pass assigns channels to rows of the plots created above.
                            for (var plotIdx = 0; plotIdx < numPlots; plotIdx++)
                            {
                                var graphTitle = $"{compCount}-{plotIdx + 1}";
                                int undisplayedChan = 0;
                                for (var chanIdx = 0; chanIdx < numChannels; chanIdx++)
                                {
                                    // Odd plots walk their four channels backwards: for plotIdx 1,
                                    // chanIdx 0 to 3 map to offsets 7, 6, 5, 4.
                                    var offset = plotIdx * numChannels + (plotIdx % 2 == 1
                                        ? numChannels - 1 - chanIdx
                                        : chanIdx);
                                    if (comp.Channels[offset].DisplayChannel)
                                    {
                                        var channelId = comp.Channels[offset].Guid;
                                        // Subtracting skipped channels packs displayed ones into
                                        // consecutive rows; hiding the second of four puts the
                                        // third in row 1.
                                        ApplyChanneltoChart(graphTitle, chanIdx - undisplayedChan, channelId);
                                        CheckTheme();
                                        // Colour follows position in the walk, not the row, so a
                                        // channel keeps its colour when neighbours are hidden.
                                        ApplyColortoChannel(graphTitle, channelId, emgColors[chanIdx]);
                                    }
                                    else undisplayedChan++;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Other types are merged into groups by unit and type, only for channels
                        // in a configured stacked plot.
                        foreach (var chan in chanGroup.Where(c => c.DisplayChannel))
                        {
                            if (PlotConfiguration.ContainsChannelInStackedPlots(chan.Guid))
                                AddChannelToGroups(groups, chan, chan.Guid);
                        }
                    }
                    graphCount++;
                }
                // All grouped channels share one plot named by the component count, drawn with
                // Maize palettes for RMS groups.
                if (groups.Count != 0)
                {
                    var chosenKey = $"{compCount}";
                    plotCollec.PlotIds.Add(chosenKey);
                    CreateCustomPlot(chosenKey, comp.Name, initialWindowSize);

                    CreateChartsForChannels(groups, chosenKey, useMaizeEMGColors: true);
                }
                stackedPlotCount++;
                // The Maize collection is added per component, ahead of the shared Avanti and big
                // number collections.
                plotCollections.Add(plotCollec);
            }
            else
            {
                // RMS plot option
                if (comp.Channels.Any(chan => chan.ChannelType.Contains("RMS")) && comp.Type==SensorType.EMG && comp.DeviceSource!=DeviceSource.Params)
                {
                    // RMS channels of a non-Params EMG component are combined into one RMS row,
                    // and the remaining channels are grouped after it.
                    var groupEmgRmsTri = new List<ChannelGrouping>();
                    var foundRms = false;
                    foreach (var chan in comp.Channels.Where(c => c.ChannelType.Contains("RMS")))
                    {
                        // The RMS row is built only if some RMS channel appears in a configured
                        // stacked plot.
                        foundRms = PlotConfiguration.ContainsChannelInStackedPlots(chan.Guid);
                        if (foundRms)
                        {
                            break;
                        }
                    }
                    if (foundRms)
                    {
                        // The RMS group takes the unit of the first RMS channel and holds every
                        // RMS channel that is in a stacked plot, each visible.
                        groupEmgRmsTri.Add(new ChannelGrouping("RMS", comp.Channels.Where(c => c.ChannelType.Contains("RMS")).First().Unit, customSingle: true));
                        foreach (var chan in comp.Channels.Where(chan => chan.ChannelType.Contains("RMS")))
                        {
                            if (PlotConfiguration.ContainsChannelInStackedPlots(chan.Guid))
                                groupEmgRmsTri[0].ChannelVisibility.Add(chan.Guid, true);
                        }
                    }
                    // Non-RMS channels in stacked plots are grouped by unit and type; EMG types
                    // stay one per row.
                    foreach (var chan in comp.Channels.Where(chan => !chan.ChannelType.Contains("RMS")))
                    {
                        if (PlotConfiguration.ContainsChannelInStackedPlots(chan.Guid))
                            AddChannelToGroups(groupEmgRmsTri, chan, chan.Guid);
                    }
                    // The Avanti plot is created only when at least one group exists.
                    if (groupEmgRmsTri.Count > 0)
                    {
                        avantiPlotCollection.PlotIds.Add(compCount.ToString());
                        CreateCustomPlot(compCount.ToString(), comp.Name, initialWindowSize);
                        CreateChartsForChannels(groupEmgRmsTri, compCount.ToString());
                    }

                }
                // Gonio and Acclerometer plots
                else if (comp.Type == SensorType.WirelessKinematic)
                {
                    // Kinematic components always get a plot with one row per channel, regardless
                    // of display flags or configuration.
                    avantiPlotCollection.PlotIds.Add(compCount.ToString());
                    CreateCustomPlot(compCount.ToString(), comp.Name, initialWindowSize);
                    var groupKinematic = new List<ChannelGrouping>();
                    foreach (var chan in comp.Channels)
                    {
                        groupKinematic.Add(CreateNewChannelGrouping(chan.Guid, chan));
                    }
                    // Kinematic rows use the wired analog palette.
                    CreateChartsForChannels(groupKinematic, compCount.ToString(), useWiredAnalogInputColors: true);
                }
                else
                {
                    var createdPlot = false;
                    var groups = new List<ChannelGrouping>();
                    var groupStart = 0;
                    // Default path: displayed channels found in a configured stacked plot are
                    // grouped by unit and type into a single plot.
                    foreach (var chan in comp.Channels)
                    {
                        if (!(chan.DisplayChannel && !usedChannelIds.Contains(chan.Guid)) || !PlotConfiguration.ContainsChannelInStackedPlots(chan.Guid)) continue;
                        // The plot is created lazily, at the first qualifying channel, so
                        // components with none get no Avanti plot id.
                        if (!createdPlot)
                        {
                            
                            avantiPlotCollection.PlotIds.Add(compCount.ToString());
                            CreateCustomPlot(compCount.ToString(), comp.Name, initialWindowSize);
                            createdPlot = true;
                        }

                        var groupsStart = groups.Count;
                        AddChannelToGroups(groups, chan, chan.Guid);
                        if (groups.Count > groupsStart)
                            groupStart++;
                    }

                    CreateChartsForChannels(groups, compCount.ToString());
                }

            }
            // Incremented only for components that reached this point, matching the ids used
            // above.
            compCount++;
        }

        // Empty collections are left out, so AddPlotsToView gets only collections with plot ids.
        if (avantiPlotCollection.PlotIds.Count != 0)
            plotCollections.Add(avantiPlotCollection);

        if (bigNumberPlotCollection.PlotIds.Count != 0)
            plotCollections.Add(bigNumberPlotCollection);

        // In collection mode the saved y limits are applied and the configuration rebroadcast;
        // post mode applies limits itself after entering post mode.
        if (Mode == PlotMode.Collection)
        {
            SetYAxesLimits(_yAxesLimits);
            PlotConfigurationChanged?.Invoke(this, new PlotConfigurationChangedEventArgs(PlotConfiguration));
        }
        
        return plotCollections;
    }

    /// <summary>
    /// Assigns each group to one chart row of the named plot, in list order, and colours its
    /// channels from a palette picked by group size.
    /// </summary>
    private void CreateChartsForChannels(List<ChannelGrouping> groups, string plotName, bool useMaizeEMGColors = false, bool useWiredAnalogInputColors = false)
    {
        // With no Theme resource the comparison fails and the dark wired analog palette is used.
        var theme = (string)System.Windows.Application.Current.Resources["Theme"];
        var wiredAnalogColors = theme == "LightMode" ? wiredAnalogInputColorsLM : wiredAnalogInputColorsDM;
        // Row count must be set before channels are applied to rows.
        SetNumberofCharts(plotName, groups.Count);
        CheckTheme();
        var chanIdx = 0;
        foreach (var group in groups)
        {
            // A one-channel group takes the palette entry at its row index, so the third row gets
            // entry 2.
            if (group.IsSingle)
            {
                ApplyChanneltoChart(plotName, chanIdx, group.ChannelGuids[0]);
                ApplyColortoChannel(plotName, group.ChannelGuids[0], useWiredAnalogInputColors ? wiredAnalogColors[chanIdx] : emgColors[chanIdx]);
            }
            else
            {
                var guids = group.ChannelGuids.ToArray();
                // Two channels take the first two palette entries, three take the triaxial palette
                // unless wired analog colors are asked for, four always take the first four EMG
                // colours, five use four fixed colours plus the row's EMG colour, and larger
                // groups cycle a palette to their length.
                var colors = guids.Length switch
                {
                    2 => useWiredAnalogInputColors ? wiredAnalogColors.Take(2).ToArray() : emgColors.Take(2).ToArray(),
                    3 => useWiredAnalogInputColors ? wiredAnalogColors.Take(3).ToArray() : triAxialColors,
                    4 => emgColors.Take(4).ToArray(),
                    5 => ["#ff0000", "#00ff00", "#0000ff", "#ffffff", emgColors[chanIdx]],
                    _ => useMaizeEMGColors && group.ChannelType == "RMS" ? maizeColors.TakeCircular(guids.Length).ToArray() : emgColors.TakeCircular(guids.Length).ToArray(),
                };
                // All channels of the group share the same row index.
                ApplyChannelstoChart(plotName, chanIdx, guids);
                ApplyColorstoChannels(plotName, guids, colors);
            }
            chanIdx++;
        }

    }
    /// <summary>
    /// Builds a one-channel group; with customSingle false, whether it stays closed depends only on
    /// its channel type.
    /// </summary>
    private static ChannelGrouping CreateNewChannelGrouping(Guid channelGuid, IPlotterChannel channel, bool channelVisibility = true)
    {
        var group = new ChannelGrouping(channel.ChannelType, channel.Unit, false)
        {
            BigNumberEnabled = false,
        };
        group.ChannelVisibility.Add(channelGuid, channelVisibility);
        return group;
    }
    /// <summary>
    /// Snapshots heatmap settings so CleanUp can restore them later; returns formerProps unchanged
    /// when there are no heatmaps.
    /// </summary>
    public StackedMaizeColorMapProperties GetMaizeColorMapProperties(StackedMaizeColorMapProperties formerProps)
    {
        var result = formerProps;
        // Both checks must pass before the heatmap collection is read.
        if (PlotterViewModel.IsHeatmapAvailable && PlotterViewModel.Heatmaps != null)
        {
            var propertieslist = new List<IColorMapProperties>();
            foreach (var colorMap in PlotterViewModel.Heatmaps.PlotViewModels)
            {
                // Per heatmap: sensor id, rotation and its own min and max.
                propertieslist.Add(new MaizeColorMapProperties(colorMap.Component.SensorId, colorMap.RotationAngle, (colorMap.Minimum, colorMap.Maximum)));
            }
            // With no heatmap windows, the previous snapshot is kept rather than replaced with an
            // empty one.
            if (propertieslist.Count > 0)
            {
                result = new StackedMaizeColorMapProperties(propertieslist, PlotterViewModel.Heatmaps.IsLegendEnabled, PlotterViewModel.Heatmaps.ShowChannelNames, (PlotterViewModel.Heatmaps.Minimum, PlotterViewModel.Heatmaps.Maximum), PlotterViewModel.Heatmaps.ColorPaletteType);
            }
        }
        return result;
    }
    /// <summary>
    /// Reads the first comma-space token starting with "ch" or "Ch" and maps known channel lists to
    /// labels; for example "x, ch1-8" returns "8R" and "x, ch3,4" returns "3,4".
    /// </summary>
    private static string GetActiveChannels(string modeString)
    {
        string[] channelsModes = modeString.Split(", ");
        foreach (var config in channelsModes)
        {
            if (config.StartsWith("ch") || config.StartsWith("Ch"))
            {
                // Drops the two-letter prefix and keeps the rest of the token.
                var channel = config[2..];

                return channel switch
                {
                    "1,2,3,6,7,8,9,10,11" => "9TopR",
                    "2,3,4,5,6,7,10,11,12" => "9BottomR",
                    "6,7,8,9,10,11,14,15,16" => "9TopL",
                    "5,6,7,10,11,12,13,14,15" => "9BottomL",
                    "1-8" => "8R",
                    "5-12" => "8M",
                    "9-16" => "8L",
                    "1-4" => "4R",
                    "5-8" => "4MR",
                    "9-12" => "4ML",
                    "13-16" => "4L",
                    null => "",
                    _ => channel
                };
            }
        }
        // Returned when no token starts with the channel prefix.
        return "auto";
    }
    /// <summary>
    /// Creates one collection view model per plot collection and hands it its resolved plots in
    /// stored id order.
    /// </summary>
    private static List<T> GetPlotCollectionViewModels<T>(
        Func<string, CustomStackedPlot> getPlotById,
        Func<int, T> getNewCollectionViewModel,
        List<PlotCollection> plotCollection)
        where T : ViewModel.Abstract.PlotCollectionViewModel
    {
        var plotCollections = new List<T>();
        foreach (var config in plotCollection)
        {
            var plots = new List<CustomStackedPlot>();
            foreach (var id in config.PlotIds)
            {
                plots.Add(getPlotById(id));
            }
            // The factory receives the plot count of this collection.
            var collection = getNewCollectionViewModel(config.PlotIds.Count);
            collection.SetPlots(plots);
            plotCollections.Add(collection);
        }
        return plotCollections;
    }
    /// <summary>
    /// Resolves each big number id through the lookup and creates one view model per collection;
    /// the resolved views are not passed to it.
    /// </summary>
    private static List<T> GetBigNumberCollectionViewModels<T>(
        Func<string, global::Plotter.View.BigNumber.BigNumberView> getPlotById,
        Func<int, T> getNewCollectionViewModel,
        List<PlotCollection> plotCollection)
        where T : BigNumberCollectionViewModel
    {
        var plotCollections = new List<T>();
        foreach (var config in plotCollection)
        {
            var plots = new List<global::Plotter.View.BigNumber.BigNumberView>();
            foreach (var id in config.PlotIds)
            {
                plots.Add(getPlotById(id));
            }
            var collection = getNewCollectionViewModel(config.PlotIds.Count);
            plotCollections.Add(collection);
        }
        return plotCollections;
    }
    /// <summary>
    /// Prepares for a live session: cleans up the previous one, resets heatmap requests, switches
    /// to collection mode and gives the new view model its components.
    /// </summary>
    public void ConfigurePlotter(IEnumerable<MasterBridgeComponent> components, Grid plotGrid)
    {
        // CleanUp replaces the view model and sets IsConfigured false, so the assignment below
        // does not throw on a second configure.
        CleanUp(plotGrid);
        //Hack to make sure that we don't have colormaps in savestate
        ColorMapInfo = new List<MaizeColorMapPreStreamInfo>();
        SetPlotMode(2);

        PlotterViewModel.Configure(components.Cast<IPlotterComponent>().ToList());

        // Setting true twice throws, so the CleanUp above must leave it false.
        IsConfigured = true;

        // Required to make the grid visible
        plotGrid.Dispatcher.Invoke(() => plotGrid.RowDefinitions.Clear());
        // Stored for later layout building, full screen handling and frame indicator updates.
        _currentPlotContainer = plotGrid;
    }
    public void CreateCustomPlot(string id, string plotName, int initialWindowSize = INITIAL_WINDOW_SIZE)
        => CreateCustomPlot(id, plotName, new(), initialWindowSize);
    /// <summary>
    /// Creates one stacked plot in the view model under the given id; CreatePlots uses the id to
    /// find it later.
    /// </summary>
    internal void CreateCustomPlot(string id, string plotName, PlotFactory plotFactory, int initialWindowSize = INITIAL_WINDOW_SIZE)
    {
        PlotterViewModel.CreateCustomStackedPlot(id, plotName, initialWindowSize, plotFactory);
    }
    public void CreateBigNumberPlot(IPlotterComponent comp, List<Guid> channelIds, List<string> channelNames, string title, List<string> units, string plotName, List<bool> forceNoDecimal, Guid plotId)
    {
        PlotterViewModel.CreateMultiChannelBigNumber(comp, channelIds, channelNames, title, units, plotName, forceNoDecimal, plotId);
    }
    public void EnableMoticon()
    {
        PlotterViewModel.EnableMoticon();
    }
    public void SetNumberofCharts(string plotName, int charts)
    {
        PlotterViewModel.SetNumberofCharts(plotName, charts);
    }
    public void SetCurrentFrameIndicator(double frame)
    {
        // Marshalled to the grid's UI thread; skipped silently when no grid has been configured
        // yet.
        _currentPlotContainer?.Dispatcher.Invoke(()=>PlotterViewModel.SetCurrentFrameIndicator(frame));
    }
    public void SetCurrentFrameIndicator()
    {
        PlotterViewModel.SetCurrentFrameIndicator();
    }
    public void ApplyChanneltoChart(string plotName, int rowIndex, Guid channelGuid)
    {
        //ensures that the channel always exists on a chart and that the plot index and row index are always accurate
        PlotterViewModel.ApplyChanneltoChart(plotName, rowIndex, channelGuid);
    }
    public void ApplyChannelstoChart(string plotName, int rowIndex, Guid[] channelGuid)
    {
        //ensures that the channel always exists on a chart and that the plot index and row index are always accurate
        PlotterViewModel.ApplyChannelstoChart(plotName, rowIndex, channelGuid);
    }
    public void ApplyColortoChannel(string plotName, Guid channelGuid, string color)
    {
        PlotterViewModel.SetChannelColor(plotName, channelGuid, color);
    }
    public void ApplyColorstoChannels(string plotName, Guid[] channelGuid, string[] colors)
    {
        PlotterViewModel.SetChannelColors(plotName, channelGuid, colors);
    }
    public void ApplyBigNumberToChart(string plotName, int rowIndex)
    {
        PlotterViewModel.ApplyBigNumberToPlot(plotName, rowIndex);
    }
    /// <summary>
    /// Passes the calibration channels and their progress channel to the plot with the given id.
    /// </summary>
    public void SetInStreamCalibrationChannel(Guid plotId, List<IPlotterChannel> calChannels, IPlotterChannel progressChannel)
    {
        PlotterViewModel.SetInStreamCalibrationChannel(plotId, calChannels, progressChannel);
    }
    /// <summary>
    /// Collection-mode y limits; SetYAxesLimitsPost applies the same dictionary in post mode.
    /// </summary>
    public void SetYAxesLimits(Dictionary<Guid, ValueTuple<double, double>> yAxesLimits)
    {
        PlotterViewModel.SetYAxesLimits(yAxesLimits);
    }
    public void SetYAxesLimitsPost(Dictionary<Guid, ValueTuple<double, double>> yAxesLimits)
    {
        PlotterViewModel.SetYAxesLimitsPost(yAxesLimits);
    }

    public UserControl GetPlotControlPanel()
    {
        return PlotterViewModel.GetPlotControlPanel();
    }
    public UserControl GetCustomChart(string plotName)
    {
        return PlotterViewModel.GetCustomChart(plotName);
    }

    public UserControl GetCustomPostChart(string plotName)
    {
        return PlotterViewModel.GetCustomPostChart(plotName);
    }

    /// <summary>
    /// Uses the first channel of the first component whose SensorId is not -1; throws
    /// InvalidOperationException when there is none.
    /// </summary>
    public Control GetChartOverview() => GetChartOverview(PlotterViewModel.Components.Where(comp => comp.SensorId != -1).First().Channels.First().Guid);

    public Control GetChartOverview(Guid channelGuid)
    {
        return PlotterViewModel.GetChartOverview(channelGuid);
    }

    /// <summary>
    /// Guards the configure and clean-up cycle: an assignment that would not change the value
    /// throws InvalidStateTransitionException.
    /// </summary>
    public bool IsConfigured
    {
        get => _isConfigured;
        private set
        {
            if (_isConfigured != value)
                _isConfigured = value;
            else
                throw new InvalidStateTransitionException(
                    $"Plotter was already {(_isConfigured ? "configured" : "unconfigured")}, could not change configuration state");
        }
    }
    public void ClearAllCustomChartData()
    {
        PlotterViewModel.ClearAllCustomChartData();
    }
    /// <summary>
    /// Only selected plots are stored, copied into PreStreamPlotInfo.
    /// </summary>
    public void AddPrestreamPlotConfiguration(IPreStreamPlotInfo newPlot)
    {
        if (newPlot.IsSelected) PreStreamPlotConfig.Add(new PreStreamPlotInfo(newPlot));
    }
    public void ClearPreStreamPlotConfiguration()
    {
        PreStreamPlotConfig.Clear();
    }
    /// <summary>
    /// Rebuilds the shared configuration from the stored pre-stream choices, mapping sensor and
    /// channel names onto the configured components' GUIDs.
    /// </summary>
    public void CreatePlotConfigurationFromPreStream(List<MasterBridgeComponent> configuredComponents)
    {
        // Replaced, not merged, so plots from an earlier configuration do not survive.
        PlotConfiguration = new MasterBridgePlotConfiguration();

        Dictionary<Guid, List<Guid>> stackedPlotsDictionary = new Dictionary<Guid, List<Guid>>();

        foreach (PreStreamPlotInfo preStreamConfig in PreStreamPlotConfig)
        {
            // Choices for sensors not among the configured components are dropped.
            MasterBridgeComponent? comp = configuredComponents.Where(c => c.Guid == preStreamConfig.SensorGuid).FirstOrDefault();
            if (comp == null) continue;
            Dictionary<Guid, bool> channelVisibility = new Dictionary<Guid, bool>();

            MasterBridgeChannel? channel;
            foreach (var channelconfig in preStreamConfig.ChannelVisibility)
            {
                // Channels are matched by internal name; unknown names are skipped.
                channel = comp.Channels.Where(c => c.InternalName == channelconfig.Key).FirstOrDefault();
                if (channel == null) continue;
                channelVisibility.Add(channel.Guid, channelconfig.Value);
            }

            // A y maximum becomes bounds [0, max]; with none, bounds stay empty and the plot
            // auto-ranges.
            PlotConfiguration.Plots.Add(new MasterBridgePlot()
            {
                PlotId = preStreamConfig.PlotId,
                Type = preStreamConfig.PlotType,
                ChannelGuidVisibility = channelVisibility,
                YThresholds = new List<double>(preStreamConfig.YThresholds ?? new()),
                YAxisBounds = preStreamConfig.YAxisMax == null ? new List<double>() : new List<double> { 0, (double)preStreamConfig.YAxisMax },
                MarkerNamesVisibility = true,
                IsBarThresholdEnabled = preStreamConfig.IsBarThresholdEnabled
            });

            // Plots sharing a StackId are collected into one stacked plot, in the order they were
            // added.
            if (preStreamConfig.IsInStack)
            {
                if (!stackedPlotsDictionary.ContainsKey(preStreamConfig.StackId))
                {
                    stackedPlotsDictionary.Add(preStreamConfig.StackId, new List<Guid>());
                }
                stackedPlotsDictionary[preStreamConfig.StackId].Add(preStreamConfig.PlotId);
            }
        }

        foreach (var (stackId, plotIds) in stackedPlotsDictionary)
        {
            PlotConfiguration.StackedPlots.Add(new MasterBridgeStackedPlot() { InnerPlotGuids = plotIds });
        }


        // Listeners receive the new configuration as soon as it is built.
        PlotConfigurationChanged?.Invoke(this, new PlotConfigurationChangedEventArgs(PlotConfiguration));
    }

    /// <summary>
    /// Replaces the plotter view model: the old one releases its references and loses every
    /// subscription made in InitializePlotterViewModel before a new one is created.
    /// </summary>
    public void Clear()
    {
        PlotterViewModel.ClearReferences();
        PlotterViewModel.OnFullScreenEvent -= PlotterViewModel_OnFullScreenEvent;
        PlotterViewModel.OpenBigNumberEvent -= OpenCloseBigNumber;
        PlotterViewModel.OpenEventMarkersEvent -= OpenCloseEventMarkers;
        PlotterViewModel.ZeroMoticonEvent -= ZeroMoticon;
        PlotterViewModel.ExportBetweenEventMarkersEvent -= ExportBetweenEventMarkers;
        PlotterViewModel.PropertyChanged -= PlotterViewModel_OnShouldOpenHeatmapPropertyChanged;
        PlotterViewModel.RequestNewEventMarker -= OnPlotterRequestNewEventMarker;
        PlotterViewModel.RequestNewEventMarkerPair -= OnPlotterRequestNewEventMarkerPair;
        PlotterViewModel.RequestNewEventMarkerGroup -= OnPlotterRequestNewEventMarkerGroup;
        PlotterViewModel.RequestEventMarkerTreeStructureUpdate -= OnRequestEventMarkerTreeStructureUpdate;
        PlotterViewModel.RemoveEventMarker -= OnRequestRemoveEventMarker;
        PlotterViewModel.RemoveEventMarkerPair -= OnRequestRemoveEventMarkerPair;
        PlotterViewModel.RemoveEventMarkerGroup -= OnRequestRemoveEventMarkerGroup;
        PlotterViewModel.MetricsTableColumnChanged -= OnMetricsTableColumnChanged;
        PlotterViewModel.MetricsTableRowChanged -= OnMetricsTableRowChanged;
        PlotterViewModel.OnResetPlotSizesHandler -= OnPlotterViewModelResetPlotSizes;
        PlotterViewModel.PlotConfigurationChanged -= PlotterViewModel_OnConfigurationChanged;
        InitializePlotterViewModel();
    }
    /// <summary>
    /// Cleans up the grid registered on the shared parameters instance.
    /// </summary>
    public void CleanUp()
         => CleanUp(EvrelixParameters.Instance.PlotterUserControlContainer);
    /// <summary>
    /// Tears down the current session while keeping color map and y limit settings for the next
    /// build; runs UI work on the grid's dispatcher.
    /// </summary>
    public void CleanUp(Grid plotGrid)
    {
        plotGrid.Dispatcher.Invoke(() =>
        {
            // Captured before the collections and view model are torn down, otherwise the settings
            // would be lost.
            _maizeColorMapProperties = GetMaizeColorMapProperties(_maizeColorMapProperties);
            // The view model merges its current limits into the saved dictionary.
            _yAxesLimits = PlotterViewModel.GetYAxesLimits(_yAxesLimits);
            _allPlotCollectionsViewModel?.Clear(); //Clearing reference must happen here
            _allPlotCollectionsViewModel?.ClearNumberWindow();
            _allPlotCollectionsViewModel = null;
        });

        // Components, markers, metrics and popped-out windows are cleared on the old view model
        // before Clear replaces it.
        PlotterViewModel.Components.Clear();

        PlotterViewModel.ClearEventMarkers();

        PlotterViewModel.ClearMetricsTable();

        if (EventMarkersViewModel != null && EventMarkersViewModel.WindowOpen)
            EventMarkersViewModel.CloseWindow();
        if (_metricsTableViewModel != null && _metricsTableViewModel.WindowOpen)
            _metricsTableViewModel.CloseWindow();

        PlotterViewModel.ClearLoadingWorker();

        // Resetting these lets the next session load a plot configuration afresh and stops event
        // marker requests using the old clock.
        _plotCollections = null;
        _loadedPlotConfig = false;
        _streamClock = null;
        ClearAllCustomChartData();
        // The view model is replaced and the grid emptied on the UI thread.
        plotGrid.Dispatcher.Invoke(() =>
        {
            Clear();
            plotGrid.Children.Clear();
        });

        // Only a configured plotter is flipped to unconfigured, since setting false twice would
        // throw.
        if (IsConfigured)
        {
            IsConfigured = false;
        }
        else//this is expected if stop is clicked and then reset all
            DebugLog.Write("WARNING: Cleaned up unconfigured plotter.");
    }

    /// <summary>
    /// Stores the processor and listens for finished thresholds so their markers reach the plotter.
    /// </summary>
    public void AddTransformProcessor(StaticTransformProcessor transformProcessor)
    {
        this._transformProcessor = transformProcessor;
        this._transformProcessor.ThresholdCompleted += OnThresholdCompleted;
    }

    /// <summary>
    /// Source of live stream time for event markers outside post mode; set by AddStreamClock and
    /// cleared by CleanUp.
    /// </summary>
    private IStreamClock _streamClock;
    public void AddStreamClock(IStreamClock streamClock)
    {
        this._streamClock = streamClock;
    }
    /// <summary>
    /// Default static review that builds the layout with CreatePlots from the configured
    /// components.
    /// </summary>
    public void DisplayStaticPlots(MasterBridgeTrial trial, Grid plotGrid, int initialWindowSize = INITIAL_WINDOW_SIZE)
        => DisplayStaticPlots(trial, plotGrid, () => CreatePlots(PlotterViewModel.Components, initialWindowSize));
    /// <summary>
    /// Shows a recorded trial: copies display choices from the live components, configures,
    /// switches to post mode, builds the layout, sizes the data window and docks the marker and
    /// metrics panes.
    /// </summary>
    public void DisplayStaticPlots(MasterBridgeTrial trial, Grid plotGrid, Func<List<PlotCollection>> createPlots)
    {
        //we need to use the display channel from the configuration rather than defaulting to some value.
        if (PlotterViewModel.Components.Count == trial.Components.Count())
        {
            // Matches components by SensorId and channels by internal name; First throws
            // InvalidOperationException if a live SensorId is missing from the trial.
            foreach (var livePlotterComp in PlotterViewModel.Components)
            {
                var comp = trial.Components.First(comp => comp.SensorId == livePlotterComp.SensorId);
                foreach (var livePlotterChan in livePlotterComp.Channels)
                {
                    // Channels missing from the trial keep their recorded display flag.
                    var chan = comp.Channels.FirstOrDefault(chan => chan.InternalName == livePlotterChan.InternalName);
                    if (chan == null)
                    {
                        continue;
                    }
                    chan.DisplayChannel = livePlotterChan.DisplayChannel;
                }
            }
        }
        // Static review always starts outside full screen.
        _isFullScreen = false;

        plotGrid?.Dispatcher.Invoke(() =>
        {
            plotGrid?.Children.Clear();
        });

        // Configure sets collection mode; post mode is set right after so CreatePlots skips its
        // collection-only limit step.
        ConfigurePlotter(trial.Components, plotGrid);
        SetPlotMode(3);
        // Layout is built on the UI thread because plot creation makes WPF objects.
        _plotCollections = plotGrid?.Dispatcher.Invoke(createPlots);
        var shpfYTConverter = new ShpfDataYTConverter(trial);

        StaticReviewDataProvider dataProvider = new StaticReviewDataProvider(trial, shpfYTConverter);
        // Total sample rate, rounded up, decides how many seconds of data are kept loaded.
        var approximateSampleRateParameter = GetApproximateTotalSampleRate(trial.Components);
        var dataRangeSeconds = GetDataRangeSeconds(approximateSampleRateParameter);
        plotGrid?.Dispatcher.Invoke(() =>
        {
            var overlayViewModel = new OverlayViewModel();
            // Enters post mode with the data provider and loading progress shown on a new overlay,
            // bounded by window size and load threshold settings.
            PlotterViewModel.EnterPostMode(DebugLog.LoggerFactory, new OverlayDataLoadingProgressUpdater(overlayViewModel), dataProvider, dataRangeSeconds,
                _plotterSettings.MaxVisibleWindowSizeRelativeToDataWindow, _plotterSettings.LoadThresholdPercent);
            // Applies the limits captured in the last CleanUp, then heatmaps, then the layout with
            // post charts and big numbers.
            SetYAxesLimitsPost(_yAxesLimits);
            DisplayHeatmapForMaize();
            _allPlotCollectionsViewModel = AddPlotsToView(id => GetCustomPostChart(id) as CustomStackedPlot, plotId => GetCustomChart(plotId) as global::Plotter.View.BigNumber.BigNumberView, _plotCollections, plotGrid, overlayViewModel);
            SetCurrentFrameIndicator();
        });
        PlotterViewModel.IsEventMarkersEnabled = true;
        // Fresh marker and metrics view models each session, subscribed before they are docked.
        EventMarkersViewModel = new MasterBridgeEventMarkersViewModel();
        _metricsTableViewModel = new MasterBridgeMetricsTableViewModel();
        ResetEventMarkersEvents();
        ResetMetricsTableEvents();
        // Marker list and add-to-table button bind to the plotter's marker manager; the table
        // binds to its metrics view model.
        EventMarkersViewModel.View.PlotterEventMarkersContainer.DataContext = PlotterViewModel.PlotMarkerManager;

        EventMarkersViewModel.View.AddToMetricsTableButton.DataContext = PlotterViewModel.PlotMarkerManager;
        _metricsTableViewModel.View.PlotterMetricsTableContainer.DataContext = PlotterViewModel.MetricsTableViewModel;

        _allPlotCollectionsViewModel.AddEventMarkers(EventMarkersViewModel);
        _allPlotCollectionsViewModel.AddMetricsTable(_metricsTableViewModel);
    }

    /// <summary>
    /// Sums every channel's sample rate, rounds it and rounds up to a multiple of 16000: 20148.3
    /// becomes 32000, exactly 16000 stays 16000, and 0 becomes 16000.
    /// </summary>
    private int GetApproximateTotalSampleRate(IEnumerable<IPlotterComponent> components)
    {
        //is used to determine which channel is loaded on the fly during static review.
        double accumulatedSampleRate = components.Sum(c => c.Channels.Sum(a => a.SampleRate));
        // Math.Round rounds midpoints to the even integer, so 16000.5 becomes 16000.
        int integralAccumulatedSampleRate = (int)Math.Round(accumulatedSampleRate);

        //Differing sensors do not always start at .00(length of period), so we need to round up
        int discardedSampleRate = (integralAccumulatedSampleRate - 1) / 16000;
        return (discardedSampleRate + 1) * 16000;
    }

    /// <summary>
    /// Converts the memory budget into seconds of data: rate 32000 gives 32000*16 = 512000, or
    /// 0.512 per second; a 2048 budget halves to 1024, giving 1024 / 0.512 = 2000 seconds.
    /// </summary>
    private int GetDataRangeSeconds(int approxTotalSampleRate)
    {
        int data = approxTotalSampleRate * 16;
        double dataMbPerSecond = data / 1e+6;
        // Integer division, so an odd budget such as 1025 gives 512.
        int maxPlotMemory = _plotterSettings.MaxPlotMemoryMegabytes / MEMORY_SCALE_FACTOR;
        return (int)Math.Round(maxPlotMemory / dataMbPerSecond);
    }

    /// <summary>
    /// Builds the layout from the configured components on the grid's UI thread, then applies it;
    /// needs ConfigurePlotter to have set the grid.
    /// </summary>
    public void DefaultPlotConfiguration(int initialWindowSize = INITIAL_WINDOW_SIZE)
    => ApplyCustomPlotConfiguration(
        _currentPlotContainer.Dispatcher.Invoke(() => CreatePlots(PlotterViewModel.Components, initialWindowSize)));
    /// <summary>
    /// Installs a layout for live display: stores it for full-screen rebuilds, creates queued
    /// heatmaps and builds the collections from live charts.
    /// </summary>
    public void ApplyCustomPlotConfiguration(List<PlotCollection> plotCollections)
    {
        _plotCollections = plotCollections;
        DisplayHeatmapForMaize();
        // Both plots and big numbers are looked up among the live charts by id.
        _allPlotCollectionsViewModel = AddPlotsToView(
            plotId => GetCustomChart(plotId) as CustomStackedPlot,
            plotId => GetCustomChart(plotId) as global::Plotter.View.BigNumber.BigNumberView,
            _plotCollections,
            _currentPlotContainer);
    }
    /// <summary>
    /// Keyboard shortcuts for the plot panel; ignored when no components are loaded.
    /// </summary>
    public void CustomPlotsControlPanel_KeyDown(object sender, KeyEventArgs e)
    {
        if (!PlotterViewModel.Components.Any())
            return;

        // Ctrl+Z and Ctrl+Y are fixed; other shortcuts come from the key binding settings.
        if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
        {
            if (e.Key == Key.Z)
            {
                PlotterViewModel.OnCtrlZUndoCommand(null);
            }
            else if (e.Key == Key.Y)
            {
                PlotterViewModel.OnCtrlYRedoCommand(null);
            }
        }
        else
        {
            // Separate ifs rather than else-if, so a key bound to several actions triggers each of
            // them.
            if (e.Key == _keyBindingSettings.GoToLiveTrace().BoundKey)
            {
                PlotterViewModel.OnLiveTrace(null);
            }
            if (e.Key == _keyBindingSettings.PlaceEventMarker().BoundKey)
            {
                // Post mode places the marker at the centre of the visible range, live mode at the
                // stream clock time.
                double streamTime = Mode == PlotMode.Post ? PlotterViewModel.CenterOfVisibleRange : _streamClock.StreamTime;
                var evtMarker = new Events.EventMarkers.RequestNewEventMarkerEventArgs(streamTime);
                RequestNewEventMarker?.Invoke(this, evtMarker);
            }
            if (e.Key == _keyBindingSettings.PlaceEventMarkerPair().BoundKey)
            {
                double streamTime = Mode == PlotMode.Post ? PlotterViewModel.CenterOfVisibleRange : _streamClock.StreamTime;
                var eventMarker1 = new Events.EventMarkers.RequestNewEventMarkerEventArgs(streamTime, null, null, Properties.Resources.Pair_Start);
                var eventMarker2 = new Events.EventMarkers.RequestNewEventMarkerEventArgs(streamTime, null, null, Properties.Resources.Pair_Stop);
                // Both markers are raised before the pair so listeners know both ids when the pair
                // arrives.
                RequestNewEventMarker?.Invoke(this, eventMarker1);
                RequestNewEventMarker?.Invoke(this, eventMarker2);
                // The pair links the two markers by the event ids carried in their args.
                var pairEventArgs = new Events.EventMarkers.RequestNewEventMarkerPairEventArgs(eventMarker1.EventId, eventMarker2.EventId);
                RequestNewEventMarkerPair?.Invoke(this, pairEventArgs);
            }
            // Groups are created without a time, only with the default group name.
            if (e.Key == _keyBindingSettings.PlaceEventMarkerGroup().BoundKey)
            {
                var groupEventArgs = new Events.EventMarkers.RequestNewEventMarkerGroupEventArgs(Properties.Resources.Group);
                RequestNewEventMarkerGroup?.Invoke(this, groupEventArgs);
            }
        }
    }
    /// <summary>
    /// async void handler; the transform runs with the bridge's overlay, and completion returns
    /// through OnThresholdCompleted.
    /// </summary>
    public async void OnCreateThresholdTransformAsync(object sender, PlotterThresholdTransformEventArgs e)
    {
        await _transformProcessor.RunThresholdTransformAsync(new MasterBridgeThresholdParameters(e.ThresholdParameters), _overlayViewModel);
    }
    public void OnThresholdCompleted(object sender, ThresholdTransformCompletedEventArgs e)
    {
        // Completion may arrive off the UI thread, so the markers are handed to the plotter
        // through the dispatcher.
        Application.Current.Dispatcher.Invoke(() => PlotterViewModel.ThresholdCompleted(e.MarkerIds));
    }
    /// <summary>
    /// Button-driven marker request from the event marker view, timed like the keyboard shortcut.
    /// </summary>
    public void OnRequestNewEventMarker(object sender, EventArgs e)
    {
        double streamTime = Mode == PlotMode.Post ? PlotterViewModel.CenterOfVisibleRange : _streamClock.StreamTime;
        var evtMarker = new Events.EventMarkers.RequestNewEventMarkerEventArgs(streamTime);
        RequestNewEventMarker?.Invoke(this, evtMarker);
    }
    /// <summary>
    /// Button-driven pair request: two markers at one time, then the pair linking their ids.
    /// </summary>
    public void OnRequestNewEventMarkerPair(object sender, EventArgs e)
    {
        double streamTime = Mode == PlotMode.Post ? PlotterViewModel.CenterOfVisibleRange : _streamClock.StreamTime;
        var evtMarker1 = new Events.EventMarkers.RequestNewEventMarkerEventArgs(streamTime, null, null, Properties.Resources.Pair_Start);
        var evtMarker2 = new Events.EventMarkers.RequestNewEventMarkerEventArgs(streamTime, null, null, Properties.Resources.Pair_Stop);
        RequestNewEventMarker?.Invoke(this, evtMarker1);
        RequestNewEventMarker?.Invoke(this, evtMarker2);
        var pairEventArgs = new Events.EventMarkers.RequestNewEventMarkerPairEventArgs(evtMarker1.EventId, evtMarker2.EventId);
        RequestNewEventMarkerPair?.Invoke(this, pairEventArgs);
    }
    public void OnRequestNewEventMarkerGroup(object sender, EventArgs e)
    {
        var newEventMarkerGroupEventArgs = new Events.EventMarkers.RequestNewEventMarkerGroupEventArgs(Properties.Resources.Group);
        RequestNewEventMarkerGroup?.Invoke(this, newEventMarkerGroupEventArgs);
    }
    /// <summary>
    /// Copies every field of the plotter's request into the bridge's own args type and re-raises
    /// it.
    /// </summary>
    public void OnPlotterRequestNewEventMarker(object sender, PlotterRequestNewEventMarkerEventArgs e)
    {
        var newEventMarkerEventArgs = new Events.EventMarkers.RequestNewEventMarkerEventArgs(e.TimeStamp, e.EventId, e.Name, e.Label, e.Type, e.Description, e.Editable, e.IsHidden, e.IsGlobal, e.Color, e.Channels);
        RequestNewEventMarker?.Invoke(this, newEventMarkerEventArgs);
    }
    public void OnPlotterRequestNewEventMarkerPair(object sender, PlotterRequestNewEventMarkerPairEventArgs e)
    {
        var newEventMarkerPairEventArgs = new Events.EventMarkers.RequestNewEventMarkerPairEventArgs(e.StartMarkerGuid, e.EndMarkerGuid, e.PairGuid, e.Name, e.Description);
        RequestNewEventMarkerPair?.Invoke(this, newEventMarkerPairEventArgs);
    }
    public void OnPlotterRequestNewEventMarkerGroup(object sender, PlotterRequestNewEventMarkerGroupEventArgs e)
    {
        var newEventMarkerGroupEventArgs = new Events.EventMarkers.RequestNewEventMarkerGroupEventArgs(e.GroupGuid, e.Name, e.IsExpanded, e.MarkerIds);
        RequestNewEventMarkerGroup?.Invoke(this, newEventMarkerGroupEventArgs);
    }
    public void OnRequestEventMarkerTreeStructureUpdate(object sender, PlotterEventMarkerTreeStructureEventArgs e)
    {
        var eventMarkerTreeStructureEventArgs = new EventMarkerTreeStructureEventArgs(e.EventMarkerTreeStructure);
        RequestEventMarkerTreeStructureUpdate?.Invoke(this, eventMarkerTreeStructureEventArgs);
    }
    /// <summary>
    /// Deletion requests carry only ids, taken from each removed marker.
    /// </summary>
    public void OnRequestRemoveEventMarker(object sender, PlotterEventMarkerEventArgs e)
    {
        var deleteEventMarkerEventArgs = new Events.EventMarkers.RequestDeleteEventMarkerEventArgs(e.EventMarkers.Select(m => m.EventId).ToArray());
        RequestDeleteEventMarker?.Invoke(this, deleteEventMarkerEventArgs);
    }
    public void OnRequestRemoveEventMarkerPair(object sender, PlotterEventMarkerPairEventArgs e)
    {
        var deleteEventMarkerPairEventArgs = new Events.EventMarkers.RequestDeleteEventMarkerPairEventArgs(e.EventMarkerPairs.Select(m => m.EventMarkerPairGuid).ToArray());
        RequestDeleteEventMarkerPair?.Invoke(this, deleteEventMarkerPairEventArgs);
    }
    public void OnRequestRemoveEventMarkerGroup(object sender, PlotterEventMarkerGroupEventArgs e)
    {
        var deleteEventMarkerGroupEventArgs = new Events.EventMarkers.RequestDeleteEventMarkerGroupEventArgs(e.EventMarkerGroups.Select(m => m.GroupGuid).ToArray());
        RequestDeleteEventMarkerGroup?.Invoke(this, deleteEventMarkerGroupEventArgs);
    }
    /// <summary>
    /// Add sends the full column definition; any other action is treated as a removal by column id.
    /// </summary>
    public void OnMetricsTableColumnChanged(object sender, PlotterMetricsTableColumnEventArgs e)
    {
        if (e.Action == ActionType.Add)
        {
            var column = e.MetricsTableColumn;
            var newColumnEventArgs = new RequestNewMetricsTableColumnEventArgs(column.ColumnId, column.IsHidable, column.IsSelected, column.Name, column.Label, column.ColumnType, column.Index);
            RequestNewMetricsTableColumn?.Invoke(this, newColumnEventArgs);
        }
        else
        {
            var deleteColumnEventArgs = new RequestDeleteMetricsTableColumnEventArgs(e.MetricsTableColumn.ColumnId);
            RequestDeleteMetricsTableColumn?.Invoke(this, deleteColumnEventArgs);
        }
    }
    /// <summary>
    /// Add sends the full row with its channel, pair and marker ids; any other action is a removal
    /// by row id.
    /// </summary>
    public void OnMetricsTableRowChanged(object sender, PlotterMetricsTableRowEventArgs e)
    {
        if (e.Action == ActionType.Add)
        {
            var row = e.MetricsTableRow;
            var newRowEventArgs = new RequestNewMetricsTableRowEventArgs(row.ChannelId, row.PairId, row.Event1Id, row.Event2Id, row.RowId, row.Values);
            RequestNewMetricsTableRow?.Invoke(this, newRowEventArgs);
        }
        else
        {
            var deleteRowEventArgs = new RequestDeleteMetricsTableRowEventArgs(e.MetricsTableRow.RowId);
            RequestDeleteMetricsTableRow?.Invoke(this, deleteRowEventArgs);
        }
    }
    /// <summary>
    /// Applies marker additions from outside on the UI thread; other actions are ignored.
    /// </summary>
    public void OnEventMarkersChanged(object sender, EventMarkersChangedEventArgs e)
    {
        Application.Current.Dispatcher.Invoke(() =>
        {
            if (e.Action == ActionType.Add)
            {
                PlotterViewModel.AddEventIndicator(e.EventMarkers);

                // In post mode the current annotation style is reapplied so new markers use it.
                if (Mode == PlotMode.Post)
                {
                    PlotterViewModel.ChangePlotMarkerAnnotationType((global::Plotter.Enums.MarkerPlotAnnotationType)EventMarkersViewModel.MarkerPlotType);
                }
            }
        });
    }
    /// <summary>
    /// Only additions of pairs are applied, on the UI thread.
    /// </summary>
    public void OnEventMarkerPairsChanged(object sender, EventMarkerPairsChangedEventArgs e)
    {
        //add channel pairs
        if (e.Action == ActionType.Add)
        {
            Application.Current.Dispatcher.Invoke(() => PlotterViewModel.AddEventMarkerPair(e.EventMarkerPairs));
        }
    }
    public void OnEventMarkerGroupsChanged(object sender, EventMarkerGroupsChangedEventArgs e)
    {
        //add marker groups
        if (e.Action == ActionType.Add)
        {
            Application.Current.Dispatcher.Invoke(() => PlotterViewModel.AddEventMarkerGroup(e.EventMarkerGroups));
        }
    }
    public void OnEventMarkerTreeStructureChanged(object sender, EventMarkerTreeStructureEventArgs e)
    {

    }
    /// <summary>
    /// Adds incoming columns one dispatcher call per column; other actions are ignored.
    /// </summary>
    public void OnMetricsTableColumnChanged(object sender, MetricsTableColumnsChangedEventArgs e)
    {
        if (e.Action == ActionType.Add)
        {
            foreach (MasterBridgeMetricsTableColumn masterBridgeMetricsTableColumn in e.MetricsTableColumns)
            {
                IPlotterMetricsTableColumn metricsTableColumn = masterBridgeMetricsTableColumn;
                Application.Current.Dispatcher.Invoke(() => PlotterViewModel.AddColumnToMetricsTable(metricsTableColumn));
            }
        }
    }
    /// <summary>
    /// Adds or removes incoming rows one dispatcher call per row.
    /// </summary>
    public void OnMetricsTableRowChanged(object sender, MetricsTableRowsChangedEventArgs e)
    {
        if (e.Action == ActionType.Add)
        {
            foreach (MasterBridgeMetricsTableRow masterBridgeMetricsTableRow in e.MetricsTableRows)
            {
                IPlotterMetricsTableRow metricsTableRow = masterBridgeMetricsTableRow;
                Application.Current.Dispatcher.Invoke(() => PlotterViewModel.AddRowToMetricsTable(metricsTableRow));
            }
        }
        else if (e.Action == ActionType.Remove)
        {
            foreach (MasterBridgeMetricsTableRow masterBridgeMetricsTableRow in e.MetricsTableRows)
            {
                IPlotterMetricsTableRow metricsTableRow = masterBridgeMetricsTableRow;
                Application.Current.Dispatcher.Invoke(() => PlotterViewModel.RemoveMetricsTableRow(metricsTableRow));
            }
        }
    }
    /// <summary>
    /// Takes a configuration from outside as the new shared one; the first one after CleanUp is
    /// also applied to the existing plots.
    /// </summary>
    public void OnPlotConfigurationChanged(object sender, PlotConfigurationChangedEventArgs e)
    {
        PlotConfiguration = e.PlotConfiguration;
        // In post mode the x range follows every received configuration, and is also stored in
        // InitialMinMax.
        if (Mode == PlotMode.Post)
            UpdateXAxisVisibleRangeFromPlotConfiguration(PlotConfiguration.LowerXAxisVisibility, PlotConfiguration.UpperXAxisVisibility);

        // The flag is set before the checks, so a configuration arriving before plots exist still
        // counts as the one-time load.
        if (!_loadedPlotConfig)
        {//we haven't loaded a plot configuration
            _loadedPlotConfig = true;
            if (PlotterViewModel.CurrentStackedPlots != null && PlotConfiguration != null && PlotConfiguration.Plots != null && PlotConfiguration.Plots.Count > 0)
            {
                // Visibility of each channel across all stacked line plots; a channel listed in
                // two such plots makes Add throw ArgumentException.
                Dictionary<Guid, bool> channelGuidVisibilityDictionary = new Dictionary<Guid, bool>();
                foreach (var plotconfig in PlotConfiguration.Plots)
                {
                    if (plotconfig.Type == PlotType.StackedLinePlot)
                    {
                        foreach (var (chanId, visibility) in plotconfig.ChannelGuidVisibility)
                        {
                            channelGuidVisibilityDictionary.Add(chanId, visibility);
                        }
                    }
                }

                foreach (var stack in PlotterViewModel.CurrentStackedPlots)
                {
                    foreach (var plot in stack.PlotViewModel.Plots)
                    {
                        // Marker names and y ranges are applied only to plots whose id already
                        // matches a configuration.
                        if (PlotConfiguration.Plots.Exists(p => p.PlotId == plot.PlotId))
                        {
                            var config = PlotConfiguration.Plots.Find(p => p.PlotId == plot.PlotId);

                            plot.MarkerNamesVisibility = config.MarkerNamesVisibility;

                            // Only bounds with exactly two values set every y axis of the plot,
                            // using their min and max.
                            foreach (var yAxis in plot.YAxes)
                            {
                                //force these to be updated because the autorange needs to know
                                if (config.YAxisBounds != null && config.YAxisBounds.Count == 2)
                                {
                                    yAxis.VisibleRange = new SciChart.Data.Model.DoubleRange(config.YAxisBounds.Min(), config.YAxisBounds.Max());
                                }
                            }
                        }
                        // Series not in any stacked line configuration keep their visibility.
                        foreach (var renderableSeries in plot.RenderableSeriesViewModels.Where(s => s is ITrignoChannelRenderableSeries))
                        {
                            var series = renderableSeries as ITrignoChannelRenderableSeries;
                            if (channelGuidVisibilityDictionary.ContainsKey(series.ChannelGuid))
                            {
                                renderableSeries.IsVisible = channelGuidVisibilityDictionary[series.ChannelGuid];
                            }
                            //and links the checkbox in the legend... 
                            foreach (var annotation in plot.Annotations)
                            {
                                if (annotation is PlotLegendViewModel)
                                {
                                    // Legend checkboxes are set to the inverse of series
                                    // visibility, so a hidden series shows a checked box.
                                    foreach (PlotLegendChannelLabelViewModel labelViewModel in (annotation as PlotLegendViewModel).LegendLabels)
                                    {
                                        if (labelViewModel.ChannelGuid == series.ChannelGuid)
                                        {
                                            //off by default is XORish to visibility...
                                            labelViewModel.IsChecked = !renderableSeries.IsVisible;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Runs after the visibility pass: plots are re-keyed to the stacked line
                // configuration that contains the first channel of their row.
                foreach (var stack in PlotterViewModel.CurrentStackedPlots)
                {
                    foreach (var plot in stack.PlotViewModel.Plots)
                    {
                        var plotconfigs = PlotConfiguration.Plots.Where(p => p.ChannelGuidVisibility.ContainsKey(stack.PlotViewModel.Channels[plot.PlotIndex].First().Guid) && p.Type == PlotType.StackedLinePlot);
                        if (plotconfigs.Any())
                        {
                            var plotconfig = plotconfigs.First();
                            // Only plots whose id changes get a new subscription to configuration
                            // changes.
                            if (plot.PlotId != plotconfig.PlotId)
                            {
                                plot.PlotId = plotconfig.PlotId;
                                plot.PlotConfigurationChanged += PlotterViewModel_OnConfigurationChanged;
                            }
                        }
                    }
                }
                //config the bar charts
                foreach (var barChart in PlotterViewModel.BarCharts)
                {
                    // Bar charts already holding thresholds keep them; the others take id,
                    // thresholds and y range from the Bar or BarChart configuration containing
                    // their first channel.
                    if (!barChart.AreThresholdsInitialized)
                    {
                        var plotconfigs = PlotConfiguration.Plots.Where(p => (p.Type == PlotType.Bar || p.Type == PlotType.BarChart) && p.ChannelGuidVisibility.ContainsKey(barChart.ChannelIds.First()));
                        if (plotconfigs.Any())
                        {
                            var plotconfig = plotconfigs.First();
                            barChart.PlotId = plotconfig.PlotId;
                            barChart.PlotViewModel.PlotId = plotconfig.PlotId;
                            // Each configured threshold is created on the chart in list order.
                            var yAxes = new List<double>(plotconfig.YThresholds ?? new());
                            //initialize thresholds
                            foreach (var yAxis in yAxes)
                            {
                                barChart.CreateThresholdsFromConfiguration(yAxis);
                            }

                            // Without two bounds the range starts at 0 and tops at 1.2 times the
                            // highest threshold, so 50 gives 0 to 60, or at the channels' highest
                            // RangeMax when no thresholds exist.
                            if (plotconfig.YAxisBounds == null || plotconfig.YAxisBounds.Count < 2)
                            {
                                if (plotconfig.YThresholds != null && plotconfig.YThresholds.Count > 0)
                                    barChart.PlotViewModel.ViewportManager.YAxisRange = new SciChart.Data.Model.DoubleRange(0.0, plotconfig.YThresholds.Max() * 1.20);
                                else
                                    barChart.PlotViewModel.ViewportManager.YAxisRange = new SciChart.Data.Model.DoubleRange(0.0, barChart.Channels.Select(c => c.RangeMax).Max());
                            }
                            else
                            {
                                // With bounds, the first two values are used in stored order.
                                barChart.PlotViewModel.ViewportManager.YAxisRange = new SciChart.Data.Model.DoubleRange(plotconfig.YAxisBounds[0], plotconfig.YAxisBounds[1]);
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Applies an x range to the plots and remembers it in InitialMinMax.
    /// </summary>
    public void UpdateXAxisVisibleRangeFromPlotConfiguration(double min, double max)
    {
        PlotterViewModel.UpdateXAxisVisibleRangeFromPlotConfiguration(min, max);
        InitialMinMax = new ValueTuple<double, double>(min, max);
    }
    public void UpdateXAxisVisibleRangeFromPlotConfiguration(ValueTuple<double, double> minmax)
    {
        UpdateXAxisVisibleRangeFromPlotConfiguration(minmax.Item1, minmax.Item2);
    }
    /// <summary>
    /// Builds a standalone line plot; channel colours cycle through the given colours, so 3 colours
    /// over 5 channels give 0, 1, 2, 0, 1.
    /// </summary>
    public DefaultLinePlotViewModel CreateDefaultLinePlotViewModel(Dictionary<Guid, List<ValueTuple<double, double>>>[] data, IEnumerable<System.Windows.Media.Color> colors, Dictionary<Guid, string> channelNames, string xAxisTitle, string yAxisTitle, string plotTitle)
    {
        var line = new DefaultLinePlotViewModel(data);
        var channelIds = line.ChannelIds;
        for (int i = 0; i < channelIds.Count; i++)
        {
            // An empty colour list makes the modulo divide by zero and throw.
            line.ApplyColorToChannel(colors.ElementAt(i % colors.Count()), channelIds[i]);
        }
        line.SetChannelNames(channelNames);
        line.XAxisTitle = xAxisTitle;
        line.YAxisTitle = yAxisTitle;
        line.PlotTitle = plotTitle;
        return line;
    }
    /// <summary>
    /// Builds the bar chart collection, sets colours and titles, and returns only its inner plot
    /// view model.
    /// </summary>
    public BarChartPlotViewModel CreateBarChartViewModel(Dictionary<Guid, List<double>> data, IEnumerable<System.Windows.Media.Color> colors, Dictionary<Guid, string> channelNames, string xAxisTitle, string yAxisTitle, string plotTitle, bool showXAxis = false, bool showLegend = false, int startXValue = 1)
    {
        var barChartCollection = new ValueXAxisBarChartCollectionViewModel(data, channelNames, showLegend, showXAxis, startXValue);
        barChartCollection.SetColors(colors);
        barChartCollection.PlotViewModel.XAxisTitle = xAxisTitle;
        barChartCollection.PlotViewModel.YAxisTitle = yAxisTitle;
        barChartCollection.PlotViewModel.PlotTitle = plotTitle;
        return barChartCollection.PlotViewModel;
    }
    public BandDeviationPlotViewModel CreateDeviationPlot(List<ValueTuple<double, double>> values, List<ValueTuple<double, (double, double)>> deviationValues, string xAxisTitle, string yAxisTitle, string plotTitle)
    {
        var plot = new BandDeviationPlotViewModel(values, deviationValues);
        plot.XAxisTitle = xAxisTitle;
        plot.YAxisTitle = yAxisTitle;
        plot.PlotTitle = plotTitle;
        return plot;
    }
    /// <summary>
    /// Builds a left-right comparison chart and returns its inner plot view model with the title
    /// set.
    /// </summary>
    public HorizontalStackedBarChartViewModel CreateComparisonBarChartViewModel(IEnumerable<ValueTuple<double, double>> values, System.Windows.Media.Color leftColor, System.Windows.Media.Color rightColor, IEnumerable<string> valuePairNames, string plotTitle, string leftLabel = "Left", string rightLabel = "Right")
    {
        var plot = new ComparisonBarChartViewModel(values, leftColor, rightColor, valuePairNames, "", false, false, leftLabel, rightLabel);

        plot.PlotViewModel.PlotTitle = plotTitle;
        return plot.PlotViewModel;
    }
    /// <summary>
    /// Donut with inside labels, tooltips and a visible title; segments come from data, colours and
    /// names keyed by GUID.
    /// </summary>
    public DonutChartPlotViewModel CreateDonutChartViewModel(Dictionary<Guid, double> data, IEnumerable<System.Windows.Media.Color> colors, Dictionary<Guid, string> names, string plotTitle)
    {
        var plot = new DonutChartPlotViewModel()
        {
            ShowInsideLabel = true,
            ShowTooltip = true,
            PlotTitle = plotTitle,
            PlotTitleVisibility = true,
        };
        plot.SetSegments(data, colors, names);
        return plot;
    }
    public StackedDonutPlotViewModel CreateStackedDonutChartViewModel(Dictionary<Guid, List<double>> data, IEnumerable<Color> colors, Dictionary<Guid, List<bool>> colorSequence, Dictionary<Guid, string> names, string plotTitle)
    {
        var plot = new StackedDonutPlotViewModel()
        {
            PlotTitle = plotTitle,
        };
        plot.SetLayers(data, colors, colorSequence, names);
        return plot;
    }
    /// <summary>
    /// Timeline stripe chart with tooltips switched on; the unit label defaults to seconds.
    /// </summary>
    public TimelineStripeChartViewModel CreateTimelineStripeChartViewModel(Dictionary<Guid, List<ValueTuple<double, bool>>> data, IEnumerable<Color> colors, Dictionary<Guid, string> names, string xAxisTitle, string plotTitle, bool showLegend, string unitLabel = "s")
    {
        var plot = new TimelineStripeChartViewModel(data, colors, names, showLegend, unitLabel);
        plot.PlotTitle = plotTitle;
        plot.PlotViewModel.XAxisTitle = xAxisTitle;
        plot.PlotViewModel.ApplyPlotTooltip = true;
        return plot;
    }
}
