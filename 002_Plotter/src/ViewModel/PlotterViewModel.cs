/*
 * Coordinates the plotter's chart views. It builds live stacked plots, rebuilds them as
 * post-recording plots in EnterPostMode, and keeps heatmaps, big-number panels and bar charts in
 * step with a shared current-frame time. Incoming samples pass through Update into the
 * PlotDataDepot singleton and then to each cross-sectional view. An x-range change on one stacked
 * plot is copied to its siblings and passed to the registered range handlers, which in post mode
 * include the background data loader. Event markers live both in PlotMarkerManager's tree and as
 * points in each surface's marker series, and the marker methods keep the two in step, pausing the
 * manager's collection-changed handling during bulk edits. CurrentStackedPlots picks the live or
 * post list by PlotMode, so the mode must match the list that exists before methods that use it
 * are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using SciChart.Core;
using IxdaVik.BaseClasses;
using IxdaVik.MVVM.Overlay;
using SciChart.Charting;
using SciChart.Charting.Visuals;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data.Model;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Resources;
using System.Collections;
using System.ComponentModel;
using SciChart.Charting.HistoryManagers;
using SciChart.Charting.Model.DataSeries;
using System.Diagnostics;
using System.Data;
using Microsoft.Extensions.Logging;
using System.Windows.Input;
using System.Windows.Threading;

using Plotter.Model;
using Plotter.Interface;
using Plotter.ViewModel.Plots;
using Plotter.ViewModel.CrossSectional;
using Plotter.ViewModel.CrossSectional.ColorMap;
using Plotter.ViewModel.Markers;
using Plotter.ViewModel.Metrics;
using Plotter.ViewModel.CrossSectional.BarCharts;
using Plotter.ViewModel.Annotations;
using Plotter.ViewModel.PlotControls;
using Plotter.ViewModel.Overlay;
using Plotter.Utility;
using Plotter.Events;
using Plotter.Enums;
using Plotter.View;
using Plotter.View.Plots.BarCharts;
using Plotter.View.Markers;
using Plotter.Models;
using Plotter.ViewModel.CrossSectional.BigNumber;
using Plotter.ViewModel.RenderableSeries;
using System.Windows.Media.Media3D;
using Color = System.Windows.Media.Color;
using Plotter.ViewModel.ViewportManagers;
using Evrelix.Plotter.Utility.Data;
using Evrelix.Plotter.Utility.MetricsCalculators;
using Evrelix.Plotter.Extensions;
using Evrelix.Plotter.Model;
using Evrelix.Plotter.Utility.PlotData;
using Evrelix.Plotter.ViewModel.Metrics;
using Evrelix.Plotter.Events;
using SciChart.Charting.Visuals.Events;
using Plotter.View.Plots.YAxes;
using Plotter.Utility.PlotConfiguration;
using System.Xml.Linq;
using System.Windows.Data;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace Plotter.ViewModel
{
    /// <summary>
    /// Holds two generations of stacked plots: customPlots while recording live, and
    /// customPlotsPost after EnterPostMode, which tears down and nulls the live list. Many members
    /// index one of these lists without a null check, so they only work in the mode whose list
    /// exists.
    /// </summary>
    public class PlotterViewModel : PropertyChangedBase
    {
        public static string HEATMAP_MARKER_LABEL = "HM";
        /// <summary>
        /// Shared by all instances; ClearAllCustomChartData and ClearReferences reset it to 0.
        /// </summary>
        public static int channelIndex = 0;
        private const int LIVE_CACHED_DATA_LENGTH = -1;
        private const int POST_CACHED_DATA_LENGTH = -1;

        private const double FRAME_INTERVAL = 0.0135;  // 13.5ms, i.e. 74hz framerate

        /// <summary>
        /// Filled by Configure. Channel guids are resolved against it when metrics rows are added,
        /// markers become global and channels are applied to charts.
        /// </summary>
        public List<IPlotterComponent> Components { get; } = new List<IPlotterComponent>();
        private PlotMarkerManager _plotMarkerManager;
        private MetricsTableViewModel _metricsTableViewModel;
        private ThresholdMarkersViewModel _thresholdViewModel;
        private AddToMetricsTableViewModel _addToMetricsTableViewModel;
        private ApplyMarkersToChannelsViewModel _applyMarkersToChannelsViewModel;
        private MarkerPairConverterWindow _markerPairConverterWindow;
        /// <summary>
        /// The lambda reads CurrentStackedPlots each time the collection needs plots, so it follows
        /// PlotMode and list swaps; it is reset whenever a new plot list starts.
        /// </summary>
        private readonly DataSeriesCollection _dataSeriesCollection;

        /// <summary>
        /// Live plots: null until the first Create*StackedPlot call, and null again once
        /// EnterPostMode has copied them into customPlotsPost.
        /// </summary>
        public List<CustomStackedPlotViewModel> customPlots;
        public List<CustomStackedPlotViewModel> customPlotsPost;
        public HeatmapStackedPlotViewModel Heatmaps;
        public List<MultiChannelBigNumberViewModel> bigNumberPlots;
        public PlotMode _plotmode;
        public PlotView plotView;
        public Dictionary<string, System.Windows.Data.Binding> channelTypeBindings = new Dictionary<string, System.Windows.Data.Binding>();
        public CurrentFrameControl currentFrameControl = new CurrentFrameControl();

        private double _currentXFrame;
        /// <summary>
        /// Widest x range, in seconds, that post plots may show; set in EnterPostMode and enforced
        /// by GetBoundedRange.
        /// </summary>
        private int _maxVisibleRangeSeconds;
        /// <summary>
        /// Post-mode data bounds: 0 and the total recorded time computed in EnterPostMode.
        /// GetBoundedRange keeps ranges inside them, and the overview uses them as its limits.
        /// </summary>
        private double _visibleRangeMin;
        private double _visibleRangeMax;

        /// <summary>
        /// Set by the first Update so live plots switch to collecting mode only once;
        /// ClearReferences clears it again.
        /// </summary>
        private bool _plotsAreInCollectingMode;
        private bool _startWithAutoScale;
        private bool _shouldOpenHeatmap = true;
        private bool _showCurrentFrame;
        private bool _isBigNumberOpen;
        private bool _isBarChartOpen;
        public int LiveDataCacheSizeSeconds { get; set; } = LIVE_CACHED_DATA_LENGTH;
        /// <summary>
        /// Gets every x-range change from UpdateXAxisVisibleRange: the post-mode DataLoadingWorker
        /// and each overview created by GetChartOverview.
        /// </summary>
        private List<Evrelix.Plotter.Utility.Data.IHandleVisibleRangeChanges> _visibleRangeChangedHandlers = new List<Evrelix.Plotter.Utility.Data.IHandleVisibleRangeChanges>();
        /// <summary>
        /// Sentinel key in y-axis limit dictionaries that records that auto scaling was on;
        /// GetYAxesLimits writes it and SetYAxesLimits looks for it.
        /// </summary>
        private Guid _autoScaleID = new Guid("00000000-aaaa-aaaa-aaaa-000000000000");
        private OverviewViewModel OverviewViewModel;
        private OverlayViewModel _overlayViewModel;
        private IOverlayTemplateManager _overlayTemplateManager;
        /// <summary>
        /// The PlotDataDepot singleton, which holds one data series per channel guid and serves
        /// value ranges by time.
        /// </summary>
        public PlotDataDepot DataDepot;
        private CustomPlotsControlPanelViewModel _plotsControlPanel;
        private MarkerPlotAnnotationType _markerPlotAnnotationType;

        private BarChartCollectionsViewModel barChartWindowViewModel;
        private BarChartWindow barChartWindowView;
        /// <summary>
        /// Y ranges saved per bar-chart PlotId when the window closes or collections are cleared,
        /// and reapplied when a collection with that PlotId returns.
        /// </summary>
        private Dictionary<Guid, DoubleRange> _barChartYAxisRanges = new Dictionary<Guid, DoubleRange>();

        private (double, double) iminmax;
        /// <summary>
        /// Passes a start range to every post plot and flags it for use, but only when both ends
        /// are above zero. The constructor's (-1, -1) and any range that starts at 0 leave the
        /// plots untouched, and before post plots exist the value is only stored.
        /// </summary>
        public (double, double) InitialMinMax
        {
            get { return iminmax; }
            set { iminmax = value;
                if (iminmax.Item1 > 0 && iminmax.Item2 > 0) // Don't set it at the start, when these are still unset.
                {
                    if (customPlotsPost != null)
                    {     
                        foreach (var p in customPlotsPost)
                        {
                            p.PlotViewModel.InitialMinMax = iminmax; 
                            p.PlotViewModel.SetMinMax = true;
                        }
                    }
                }
            }
        }

        public event EventHandler OnResetPlotSizesHandler;

        /// <summary>
        /// Marker and metrics view models are built and the overlay templates registered here, so
        /// the overlay can later render any of the four overlay view models this class shows.
        /// </summary>
        public PlotterViewModel(IMetricsCalculator metricsCalculator, OverlayViewModel overlayViewModel, IOverlayTemplateManager overlayTemplateManager)
        {
            SciChartSurface.SetRuntimeLicenseKey("YOUR_SCICHART_RUNTIME_LICENSE_KEY");
            // Defers reading CurrentStackedPlots until the collection needs it, so it tracks
            // whichever list is current.
            _dataSeriesCollection = new DataSeriesCollection(() => CurrentStackedPlots);
            BigNumberEnabled = false;
            BarChartEnabled = false;

            _overlayViewModel = overlayViewModel;
            _overlayTemplateManager = overlayTemplateManager;

            InitializeEventMarkersAndMetrics(metricsCalculator);

            SetPlotterOverlays();

            DataDepot = PlotDataDepot.Instance;

            // Goes through the InitialMinMax setter, whose positive-only guard makes this a plain
            // store.
            InitialMinMax = (-1, -1);

            VisualXcceleratorEngine.WriteWarningsToOutput = false;

            // DragDelta is a routed event raised by the Thumb inside the slider, so it is attached
            // with AddHandler and fires on each drag step.
            currentFrameControl.currentFrameSlider.AddHandler(System.Windows.Controls.Primitives.Thumb.DragDeltaEvent, new System.Windows.RoutedEventHandler(OnDragXFrameControl));
        }

        public bool BigNumberEnabled { get; set; }

        public bool BarChartEnabled { get; set; }

        /// <summary>
        /// Opening the bar chart shows the current-frame indicator. Closing it hides the indicator
        /// only when the heatmap and big numbers are closed too; IsBigNumberOpen and
        /// IsHeatmapVisible follow the same rule.
        /// </summary>
        public bool IsBarChartOpen
        {
            get
            {
                return _isBarChartOpen;
            }
            set
            {
                _isBarChartOpen = value;
                if (_isBarChartOpen)
                {
                    ShowCurrentFrame = true;
                } 
                else
                {
                    if (!IsHeatmapVisible && !IsBigNumberOpen)
                        ShowCurrentFrame = false;
                }
            }
        }

        public bool IsBigNumberOpen
        {
            get
            {
                return _isBigNumberOpen;
            }
            set
            {
                _isBigNumberOpen = value;
                if (_isBigNumberOpen)
                {
                    ShowCurrentFrame = true;
                } else
                {
                    if (!IsHeatmapVisible && !IsBarChartOpen)
                        ShowCurrentFrame = false;
                }
            }
        }

        public bool CanCreateEventMarkers { get; set; }

        /// <summary>
        /// These three pass straight through to the control panel, so they need one, which exists
        /// only after a plot has been created or post mode entered.
        /// </summary>
        public bool MarkerMetricsPaneOpen
        {
            get => _plotsControlPanel.MarkerMetricsPaneOpen;
            set => _plotsControlPanel.MarkerMetricsPaneOpen = value;
        }

        public bool MarkerMetricsPaneEnabled
        {
            get => _plotsControlPanel.MarkerMetricsPaneEnabled;
            set => _plotsControlPanel.MarkerMetricsPaneEnabled = value;
        }

        public bool IsEventMarkersEnabled
        {
            get => _plotsControlPanel.EventMarkersEnabled;
            set => _plotsControlPanel.EventMarkersEnabled = value;
        }

        /// <summary>
        /// Only toggles IsHidden on indicators already present in post plots; it neither adds nor
        /// removes any.
        /// </summary>
        public bool ShowCurrentFrame
        {
            get
            {
                return _showCurrentFrame;
            }
            set
            {
                _showCurrentFrame = value;
                if (_showCurrentFrame)
                {
                    ShowCurrentFrameIndicator(); 
                }
                else
                {
                    HideCurrentFrameIndicator();
                }
            }
        }

        public bool MoticonEnabled { get; set; }

        /// <summary>
        /// Before the panel is replaced, the old one's window-interval and collection-mode handlers
        /// are removed from every live and post viewport manager, so a discarded panel stops
        /// getting updates. MoticonEnabled is copied only here, so EnableMoticon affects panels
        /// assigned after it is called.
        /// </summary>
        private CustomPlotsControlPanelViewModel PlotsControlPanel
        {
            get => _plotsControlPanel;
            set
            {
                if (_plotsControlPanel != null)
                {
                    _plotsControlPanel?.RemoveReferences();
                    foreach (CustomStackedPlotViewModel plot in (customPlots ?? new List<CustomStackedPlotViewModel>(0)))
                    {
                        plot.PlotViewModel.ViewportManager.WindowIntervalChanged -= _plotsControlPanel.OnWindowIntervalChanged;
                        plot.PlotViewModel.ViewportManager.CollectionModeChanged -= _plotsControlPanel.OnCollectionModeChanged;
                    }
                    foreach (CustomStackedPlotViewModel plot in (customPlotsPost ?? new List<CustomStackedPlotViewModel>(0)))
                    {
                        plot.PlotViewModel.ViewportManager.WindowIntervalChanged -= _plotsControlPanel.OnWindowIntervalChanged;
                        plot.PlotViewModel.ViewportManager.CollectionModeChanged -= _plotsControlPanel.OnCollectionModeChanged;
                    }
                }
                _plotsControlPanel = value;
                if (_plotsControlPanel != null)
                {
                    _plotsControlPanel.MoticonEnabled = MoticonEnabled;
                }
            }
        }

        public PlotMarkerManager PlotMarkerManager => _plotMarkerManager;
        public MetricsTableViewModel MetricsTableViewModel => _metricsTableViewModel;

        /// <summary>
        /// Changing the mode redirects CurrentStackedPlots, RedrawPlots and ResetAfterFullScreen
        /// between the live and post lists.
        /// </summary>
        public PlotMode PlotMode
        {
            get { return _plotmode; }
            set
            {
                _plotmode = value;
                RaisePropertyChanged("PlotMode");
                SetPlotModeConfiguration();
            }
        }

        #region Event Handlers

        /// <summary>
        /// Requests from plots, overlays and the marker manager are re-raised on these events with
        /// this view model as sender; most are raised with ?. and do nothing when no host handler
        /// is attached.
        /// </summary>
        public event EventHandler<FullScreenEvent> OnFullScreenEvent;
        public event EventHandler<EventArgs> OpenBigNumberEvent;
        public event EventHandler<EventArgs> OpenEventMarkersEvent;
        public event EventHandler<PlotterRequestNewEventMarkerEventArgs> RequestNewEventMarker;
        public event EventHandler<PlotterRequestNewEventMarkerPairEventArgs> RequestNewEventMarkerPair;
        public event EventHandler<PlotterRequestNewEventMarkerGroupEventArgs> RequestNewEventMarkerGroup;
        public event EventHandler<PlotterEventMarkerTreeStructureEventArgs> RequestEventMarkerTreeStructureUpdate;
        public event EventHandler<PlotterEventMarkerEventArgs> RemoveEventMarker;
        public event EventHandler<PlotterEventMarkerPairEventArgs> RemoveEventMarkerPair;
        public event EventHandler<PlotterEventMarkerGroupEventArgs> RemoveEventMarkerGroup;
        public event EventHandler<EventArgs> ZeroMoticonEvent;
        public event EventHandler<PlotterEventMarkerEventArgs> ExportBetweenEventMarkersEvent;

        public event EventHandler<PlotterMetricsTableColumnEventArgs> MetricsTableColumnChanged;
        public event EventHandler<PlotterMetricsTableRowEventArgs> MetricsTableRowChanged;
        public event EventHandler<PlotterThresholdTransformEventArgs> CreateThresholdTransformEvent;

        public event EventHandler<PlotterPlotConfigurationChangedEventArgs> PlotConfigurationChanged;

        public event EventHandler<EventArgs> OpenCloseBigNumberWindowEvent;

        #endregion Event Handlers

        #region Plotting Logic

        /// <summary>
        /// The marker manager and the metrics table each get their own MetricsViewModel, both built
        /// from the same calculator.
        /// </summary>
        private void InitializeEventMarkersAndMetrics(IMetricsCalculator metricsCalculator)
        {
            _plotMarkerManager = new PlotMarkerManager(_overlayViewModel)
            {
                MetricsViewModel = new MetricsViewModel(metricsCalculator),
            };
            _metricsTableViewModel = new MetricsTableViewModel(new MetricsViewModel(metricsCalculator));

            // Listen for plot marker events
            _plotMarkerManager.AddToMetricsTableEvent += MetricsTableOverlay;
            _plotMarkerManager.ApplyMarkersToChannelsEvent += ApplyMarkersToChannelsOverlay;
            _plotMarkerManager.RefreshPlotMarkers += (sender, e) => RedrawPlots();
            // Only the first marker in the event's list has its point moved.
            _plotMarkerManager.UpdatePlotMarkerTimeStampEvent += (sender, e) => UpdateEventMarkerTimeStamp(e.EventMarkers.First().EventId);
            _plotMarkerManager.GoToMarkerEvent += GoToEventMarker;
            _plotMarkerManager.GoToPairEvent += GoToPair;
            _plotMarkerManager.RequestNewEventMarkerPairEvent += PlotMarkerManagerRequestNewEventMarkerPair;
            _plotMarkerManager.RequestNewEventMarkerGroupEvent += PlotMarkerManagerRequestNewEventMarkerGroup;
            _plotMarkerManager.RemoveEventMarkerEvent += PlotMarkerManagerRemoveEventMarker;
            _plotMarkerManager.RemoveEventMarkerPairEvent += PlotMarkerManagerRemoveEventMarkerPair;
            _plotMarkerManager.RemoveEventMarkerGroupEvent += PlotMarkerManagerRemoveEventMarkerGroup;
            _plotMarkerManager.UngroupEventMarkerPairEvent += PlotMarkerManagerUngroupEventMarkerPair;
            _plotMarkerManager.UngroupEventMarkerGroupEvent += PlotMarkerManagerUngroupEventMarkerGroup;
            _plotMarkerManager.RequestEventMarkerTreeStructureUpdate += PlotMarkerManagerRequestTreeStructureUpdate;
            // Selection changes drive the region highlight through OnMarkerSelectionChanged.
            _plotMarkerManager.SelectedMarkers.CollectionChanged += SelectedMarkersCollectionChanged;

            // Listen for metrics table events
            _metricsTableViewModel.RefreshMetricsTableRowEvent += RefreshMetricsTableRow;
            // Raised without a null check, so a host handler must be attached before the table
            // reports row changes.
            _metricsTableViewModel.MetricsTableRowsChangedEvent += (sender, e) => MetricsTableRowChanged.Invoke(sender, e);
        }

        /// <summary>
        /// A new overlay is built for each request. AddToMetricsTable unsubscribes itself when
        /// done, so each overlay instance produces rows once.
        /// </summary>
        private void MetricsTableOverlay(object sender, EventMarkerTreeNodeEventArgs args)
        {
            _addToMetricsTableViewModel = new AddToMetricsTableViewModel(Components, args.EventMarkerTreeNodes);
            _addToMetricsTableViewModel.AddToMetricsTableEvent += AddToMetricsTable;
            _overlayViewModel.Show(_addToMetricsTableViewModel);
        }

        /// <summary>
        /// For each selected channel, every chart row of the current stacked plots is searched.
        /// Each row that shows the channel adds its own rows, built from depot values between the
        /// bounding marker timestamps.
        /// </summary>
        private void AddToMetricsTable(object sender, EventArgs e)
        {
            foreach (var chnGuid in _addToMetricsTableViewModel.SelectedChannels)
            {
                foreach (CustomStackedPlotViewModel plot in CurrentStackedPlots)
                {
                    foreach (IPlotterChannel ch in plot.PlotViewModel.Channels.Values.SelectMany(x => x))
                    {
                        if (ch.Guid == chnGuid)
                        {
                            // In pairs mode each selected node is a pair whose first two children
                            // are its markers, and each pair gives one row.
                            bool onlyPairs = _addToMetricsTableViewModel.OnlyPairsSelected;
                            if (onlyPairs)
                            {
                                foreach (var node in _addToMetricsTableViewModel.SelectedNodes)
                                {

                                    // The column name is the name of the component that owns the
                                    // channel; First throws when no component lists it, so
                                    // Configure must include every plotted channel.
                                    var column = Components.First(s => s.Channels.Any(c => c.Guid == ch.Guid));

                                    PlotterEventMarker marker1 = node.Children[0].PlotterMarker;
                                    PlotterEventMarker marker2 = node.Children[1].PlotterMarker;
                                    var xyVals = DataDepot.GetValueRangeByTime(ch.Guid, marker1.TimeStamp, marker2.TimeStamp);
                                    MetricsTableViewModel.RequestNewRow(node.PlotterMarkerPair, marker1, marker2, column.Name, xyVals, ch);
                                }

                            }
                            else
                            {
                                // Consecutive selected markers bound the intervals. With A, B and
                                // C selected, rows cover A to B and B to C, so n nodes give n - 1
                                // rows and a single node gives none.
                                for (int i = 0; i < _addToMetricsTableViewModel.SelectedNodes.Count - 1; i++)
                                {
                                    var column = Components.First(s => s.Channels.Any(c => c.Guid == ch.Guid));
                                    PlotterEventMarker marker1 = _addToMetricsTableViewModel.SelectedNodes[i].PlotterMarker;
                                    PlotterEventMarker marker2 = _addToMetricsTableViewModel.SelectedNodes[i + 1].PlotterMarker;
                                    var xyVals = DataDepot.GetValueRangeByTime(ch.Guid, marker1.TimeStamp, marker2.TimeStamp);
                                    MetricsTableViewModel.RequestNewRow(null, marker1, marker2, column.Name, xyVals, ch);
                                }
                            }
                        }
                    }
                }
            }
            _addToMetricsTableViewModel.AddToMetricsTableEvent -= AddToMetricsTable;
        }

        /// <summary>
        /// Markers are handed over in timestamp order; the as-cast gives null for any marker that
        /// is not a PlotterEventMarker.
        /// </summary>
        private void ApplyMarkersToChannelsOverlay(object sender, PlotterEventMarkerEventArgs args)
        {
            _applyMarkersToChannelsViewModel 
                = new ApplyMarkersToChannelsViewModel(
                    Components,
                    args.EventMarkers.OrderBy(e => e.TimeStamp)
                        .Select(m => m as PlotterEventMarker));
            _applyMarkersToChannelsViewModel.ApplyMarkersToChannelsEvent += async (s, e) => await ApplyMarkersToChannels();
            _overlayViewModel.Show(_applyMarkersToChannelsViewModel);
        }

        /// <summary>
        /// Pausing the manager stops per-change refreshes while every selected marker's channels
        /// are rewritten; the single OnMarkerSelectionChanged call at the end refreshes once.
        /// </summary>
        private async Task ApplyMarkersToChannels()
        {
            PlotMarkerManager.PauseMarkerCollectionChanged = true;

            LoadingOverlayViewModel loadingOverlayViewModel = new LoadingOverlayViewModel()
            {
                LoadingMessage = Evrelix.Plotter.Properties.Resources.ApplyingMarkersToSelectedChannels,
            };
            _overlayViewModel.Show(loadingOverlayViewModel);

            // Background priority runs after pending render work, so the loading overlay can
            // appear before the rewrite starts.
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                foreach (PlotterEventMarker plotterMarker in _applyMarkersToChannelsViewModel.SelectedEventMarkers)
                {
                    // Channels are replaced, not merged, so each selected marker ends up on
                    // exactly the selected channels.
                    plotterMarker.Channels.Clear();
                    foreach (Guid channel in _applyMarkersToChannelsViewModel.SelectedChannels)
                    {
                        plotterMarker.Channels.Add(channel);
                    }
                    plotterMarker.IsGlobal = _applyMarkersToChannelsViewModel.IsGlobalMarkers;
                }

                // Unpausing inside the callback matters because OnMarkerSelectionChanged returns
                // early while the manager is paused.
                PlotMarkerManager.PauseMarkerCollectionChanged = false;
                OnMarkerSelectionChanged();
            }, DispatcherPriority.Background);

            _overlayViewModel.Hide();
            _applyMarkersToChannelsViewModel.ApplyMarkersToChannelsEvent -= async (s, e) => await ApplyMarkersToChannels();
        }

        public void AddColumnToMetricsTable(Interface.IPlotterMetricsTableColumn metricsTableColumn)
        {
            _metricsTableViewModel.AddColumn(metricsTableColumn);
        }

        public void AddRowToMetricsTable(Interface.IPlotterMetricsTableRow metricsTableRow)
        {
            _metricsTableViewModel.AddRow(metricsTableRow);
        }

        public void RemoveMetricsTableRow(Interface.IPlotterMetricsTableRow metricsTableRow)
        {
            _metricsTableViewModel.RemoveRow(metricsTableRow);
        }

        public void RefreshMetricsTable()
        {
            _metricsTableViewModel.RefreshMetricsTable();
        }

        /// <summary>
        /// Recomputes one metrics row from the markers' current timestamps. The channel is found
        /// across all components, and the pair only when the row carries a pair ID.
        /// </summary>
        private void RefreshMetricsTableRow(object sender, PlotterMetricsTableRowEventArgs e)
        {
            // Update cached channel settings for selected column & channel
            IPlotterChannel channel = Components
                .SelectMany(c => c.Channels)
                .FirstOrDefault(c => c.Guid == e.MetricsTableRow.ChannelId);

            // Get markers for update
            IPlotterEventMarkerPair pair = e.MetricsTableRow.PairId.HasValue
                ? _plotMarkerManager.FindByPairId(e.MetricsTableRow.PairId.Value)
                : null;
            var marker1 = _plotMarkerManager.FindMarkerById(e.MetricsTableRow.Event1Id);
            var marker2 = _plotMarkerManager.FindMarkerById(e.MetricsTableRow.Event2Id);

            // Recalculation needs both marker IDs to resolve in the manager.
            if (marker1 is not null && marker2 is not null)
            {
                // Update table row
                var xyVals = DataDepot.GetValueRangeByTime(channel.Guid, marker1.TimeStamp, marker2.TimeStamp);
                MetricsTableViewModel.RefreshRow(e.MetricsTableRow.RowId, pair, marker1, marker2, xyVals, channel);
            }
            else
            {
                // Proceed to normal handling so PlotMarkerManager can restore/fix broken markers with valid ID references
                MetricsTableRowChanged?.Invoke(this, e);
            }
            
        }

        /// <summary>
        /// Maps each overlay view model type to a DataTemplate from the plotter's resource
        /// dictionary, which lets _overlayViewModel.Show render it; a missing key yields a null
        /// template through the as-cast.
        /// </summary>
        private void SetPlotterOverlays()
        {
            ResourceDictionary overlayResources = new ResourceDictionary()
            {
                Source = new Uri("pack://application:,,,/Evrelix.Plotter;component/Overlay/PlotterOverlays.xaml", UriKind.RelativeOrAbsolute),
            };
            _overlayTemplateManager.AddTemplateSource(new Evrelix.Plotter.Models.PlotterTemplateSource<LoadingOverlayViewModel>(overlayResources["LoadingOverlayTemplate"] as DataTemplate));
            _overlayTemplateManager.AddTemplateSource(new Evrelix.Plotter.Models.PlotterTemplateSource<AddToMetricsTableViewModel>(overlayResources["AddToMetricsTableTemplate"] as DataTemplate));
            _overlayTemplateManager.AddTemplateSource(new Evrelix.Plotter.Models.PlotterTemplateSource<ThresholdMarkersViewModel>(overlayResources["ThresholdMarkersTemplate"] as DataTemplate));
            _overlayTemplateManager.AddTemplateSource(new Evrelix.Plotter.Models.PlotterTemplateSource<ApplyMarkersToChannelsViewModel>(overlayResources["ApplyMarkersToChannelsTemplate"] as DataTemplate));
        }

        #endregion Plotting Logic

        #region Threshold Markers

        /// <summary>
        /// The threshold view model is created once and reused, keeping its state and a single
        /// CreateThresholdTransform subscription.
        /// </summary>
        public void OpenThresholdMarkerOverlay()
        {
            if (_thresholdViewModel == null)
            {
                _thresholdViewModel = new ThresholdMarkersViewModel(Components, DataDepot, PlotMarkerManager);
                _thresholdViewModel.CreateThresholdTransform += CreateThresholdTransform;
            }
            _overlayViewModel.Show(_thresholdViewModel);
        }

        private void CreateThresholdTransform(object sender, PlotterThresholdTransformEventArgs e)
        {
            CreateThresholdTransformEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Must follow OpenThresholdMarkerOverlay, which creates _thresholdViewModel. The overlay
        /// supplies the target group, and the nodes for the new marker IDs are moved into it; an ID
        /// without a node adds a null entry to the set.
        /// </summary>
        public void ThresholdCompleted(IEnumerable<Guid> markerIds)
        {
            _thresholdViewModel.RequestGroup();

            _plotMarkerManager.MoveMarkers(
                _thresholdViewModel.SelectedGroup,
                markerIds.Select(id => _plotMarkerManager.FindNodeById(id)).ToHashSet());

            if (_thresholdViewModel.SelectedGroup is not null)
            {
                _thresholdViewModel.SelectedGroup.IsExpanded = true;
            }
        }

        #endregion Threshold Markers

        #region PlotConfiguration Reset

        /// <summary>
        /// Works on the list for the current mode, and only the last surface of each stacked plot
        /// is reset.
        /// </summary>
        public void ResetAfterFullScreen()
        {
            foreach (CustomStackedPlotViewModel plot in (PlotMode == PlotMode.Post ? customPlotsPost : customPlots))
            {
                if (plot.PlotViewModel.Plots.Count > 0)
                {
                    plot.PlotViewModel.Plots.Last().ResetPlot();
                }

                // Fix for event markers being at the top of the plot in full screen after going to metric table in regular plots
                foreach (var s in plot.PlotViewModel.RenderableSeries.Where(s => s is MarkersRenderableSeriesViewModel))
                {
                    // Each marker point's X is rewritten from the timestamp of the marker in its
                    // metadata, and then a clone replaces the series, so the renderable gets a new
                    // data series instance rather than a mutated one.
                    var s_ = (s as MarkersRenderableSeriesViewModel).DataSeries as XyDataSeries<double, double>;
                    for (int i = 0; i < s_.XValues.Count(); i++)
                    {
                        var mtd = s_.Metadata[i] as EventMarkerDataPointMetadata;
                        s_.XValues[i] = mtd.PlotterEventMarker.TimeStamp;
                    }
                    (s as MarkersRenderableSeriesViewModel).DataSeries = s_.Clone();
                }
            }
        }

        /// <summary>
        /// Without heatmaps the window is not touched, but ShouldOpenHeatmap is still set to the
        /// visibility, which is then false.
        /// </summary>
        public void ToggleColorMapVisibility()
        {
            if (IsHeatmapAvailable)
            {
                Heatmaps.ToggleWindowVisibility();
                if (PlotsControlPanel != null)
                    _plotsControlPanel.IsHeatmapOpen = IsHeatmapVisible;
            }
            ShouldOpenHeatmap = IsHeatmapVisible;
        }

        /// <summary>
        /// Runs when the user closes the colour-map window: the button text is reset and the window
        /// is marked closed, so IsHeatmapVisible reads false for the two assignments below.
        /// </summary>
        public void UserClosedColorMap()
        {
            SetHeatmapButtonToOpenText();
            Heatmaps.IsWindowOpen = false;
            ShouldOpenHeatmap = IsHeatmapVisible;
            if (PlotsControlPanel != null)
                _plotsControlPanel.IsHeatmapOpen = IsHeatmapVisible;
        }

        public void SetHeatmapButtonToOpenText()
        {
            if (PlotsControlPanel == null)
                return;
            PlotsControlPanel.SetColorMapVisibilityText = Evrelix.Plotter.Properties.Resources.OpenColorMap;
        }

        public void SetBigNumberButtonText()
        {
            PlotsControlPanel?.SetBigNumberButtonText();
        }

        #endregion

        #region XCurrentFrame

        public double CurrentXFrame
        {
            get { return _currentXFrame; }
            set
            {
                _currentXFrame = value;
                RaisePropertyChanged("CurrentXFrame");
            }
        }
        /// <summary>
        /// Needs post plots. A new draggable indicator is added at frame to every chart row of
        /// every post plot. The indicators are hidden when no heatmap, big number or bar chart is
        /// open, and the values at frame are then pushed into the cross-sectional views.
        /// </summary>
        public void SetCurrentFrameIndicator(double frame)
        {
            CurrentXFrame = frame;

            foreach (CustomStackedPlotViewModel plot in customPlotsPost)
            {
                int j = 1;
                for (int i = 0; i < plot.PlotViewModel.NumberOfCharts; i++)
                {
                    // The name only has to contain MainX, which both drag handlers use to pick
                    // these indicators out from other annotations.
                    CurrentFrameIndicatorViewModel mainX = new CurrentFrameIndicatorViewModel()
                    {
                        Name = "MainX" + j.ToString(),
                        VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
                        X1 = frame,
                        IsEditable = true,
                        ShowLabel = true,
                        Foreground = Brushes.Black
                    };
                    // Dragging any indicator runs OnDragCurrentXFrame, which moves the others and
                    // the slider with it.
                    mainX.DragDelta += new EventHandler<AnnotationDragDeltaEventArgs>(OnDragCurrentXFrame);
                    plot.PlotViewModel.AddAnnotation(i, mainX);
                }
            }

            // Hide the indicator if not used
            if (!IsHeatmapVisible && !IsBigNumberOpen && !IsBarChartOpen)
            {
                HideCurrentFrameIndicator();
            }
            SetCrossSectionValuesByTime(frame);
        }

        /// <summary>
        /// Accepts a null post list. Hides every current-frame indicator on every surface of every
        /// post plot; ShowCurrentFrameIndicator does the reverse.
        /// </summary>
        public void HideCurrentFrameIndicator()
        {
            foreach (CustomStackedPlotViewModel plot in customPlotsPost ?? new List<CustomStackedPlotViewModel>())
            {
                foreach (SingleSurfacePlotViewModel p in plot.PlotViewModel.Plots)
                { 
                    foreach (IAnnotationViewModel annotation in p.Annotations)
                    {
                        if (annotation is CurrentFrameIndicatorViewModel)
                        {
                            (annotation as CurrentFrameIndicatorViewModel).IsHidden = true;
                        }
                    }
                }
            }
        }

        public void ShowCurrentFrameIndicator()
        {
            foreach (CustomStackedPlotViewModel plot in customPlotsPost ?? new List<CustomStackedPlotViewModel>())
            {
                foreach (SingleSurfacePlotViewModel p in plot.PlotViewModel.Plots)
                {
                    foreach (IAnnotationViewModel annotation in p.Annotations)
                    {
                        if (annotation is CurrentFrameIndicatorViewModel)
                        {
                            (annotation as CurrentFrameIndicatorViewModel).IsHidden = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Puts the indicator at the middle of the depot's data: an XMax of 120 s gives frame 60 s.
        /// </summary>
        public void SetCurrentFrameIndicator()
        {
            SetCurrentFrameIndicator(DataDepot.XMax / 2);
        }

        #endregion

        #region Event Markers

        /// <summary>
        /// Keeps the current visible width and centres it on the first marker, so a 10 to 30 s view
        /// and a marker at 100 s give 90 to 110 s. Only the first stacked plot is set; its
        /// property-changed handler copies the range to the rest, bounding it in post mode.
        /// </summary>
        public void GoToEventMarker(object sender, PlotterEventMarkerEventArgs e)
        {
            double padding = (double)CurrentStackedPlots[0].PlotViewModel.XAxisVisibleRange.Diff / 2;
            double center = e.EventMarkers.First().TimeStamp;

            CurrentStackedPlots[0].PlotViewModel.XAxisVisibleRange = new DoubleRange(center - padding, center + padding);
        }

        /// <summary>
        /// Frames the pair with a 10% margin on each side whichever marker is earlier, so markers
        /// at 70 s and 50 s give 48 to 72 s. Both pair marker IDs must be set and must resolve.
        /// </summary>
        public void GoToPair(object sender, PlotterEventMarkerPairEventArgs e)
        {
            var p1 = (double)_plotMarkerManager.FindMarkerById(e.EventMarkerPairs.First().StartMarkerGuid.Value).TimeStamp;
            var p2 = (double)_plotMarkerManager.FindMarkerById(e.EventMarkerPairs.First().EndMarkerGuid.Value).TimeStamp;

            if (p1 > p2)
            {
                (p1, p2) = (p2, p1);
            }

            double padding = 0.1 * (p2 - p1);

            CurrentStackedPlots[0].PlotViewModel.XAxisVisibleRange = new DoubleRange(p1 - padding, p2 + padding);
        }

        /// <summary>
        /// A slider drag moves every MainX indicator in the post plots and sets CurrentXFrame;
        /// unlike OnDragCurrentXFrame, it does not refresh heatmaps or cross-sectional values.
        /// </summary>
        private void OnDragXFrameControl(object sender, System.Windows.RoutedEventArgs e)
        {
            var frame = currentFrameControl.currentFrameSlider.Value;
            CurrentXFrame = frame;
            foreach (CustomStackedPlotViewModel cs in customPlotsPost)
            {
                // Matches the exact type, so indicators of a derived type are not moved.
                var x = cs.PlotViewModel.Annotations
                        .Where(annotation => annotation.GetType() == typeof(CurrentFrameIndicatorViewModel));
                foreach (CurrentFrameIndicatorViewModel m in x)
                {
                    if (m.Name.Contains("MainX"))
                    {
                        m.X1 = frame;
                    }
                }
            }
        }

        private void SelectedMarkersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnMarkerSelectionChanged();
        }

        /// <summary>
        /// Does nothing while bulk marker edits pause the manager. Otherwise the highlight is
        /// removed and re-added only when exactly two visible markers are selected, ordered so
        /// marker1 is the earlier one, and the marker series are then redrawn.
        /// </summary>
        private void OnMarkerSelectionChanged()
        {
            if (!PlotMarkerManager.PauseMarkerCollectionChanged)
            {
                // Refresh indicator & region highlight visibility in plot
                RemoveIndicatorRegionHighlightFromPlots();
                if (
                    _plotMarkerManager.SelectedMarkers.Count == 2 
                    && !_plotMarkerManager.SelectedMarkers[0].IsHidden
                    && !_plotMarkerManager.SelectedMarkers[1].IsHidden)
                {
                    PlotterEventMarker marker1 = null;
                    PlotterEventMarker marker2 = null;
                    if (_plotMarkerManager.SelectedMarkers[0].TimeStamp < _plotMarkerManager.SelectedMarkers[1].TimeStamp)
                    {
                        marker1 = _plotMarkerManager.SelectedMarkers[0];
                        marker2 = _plotMarkerManager.SelectedMarkers[1];
                    }
                    else
                    {
                        marker1 = _plotMarkerManager.SelectedMarkers[1];
                        marker2 = _plotMarkerManager.SelectedMarkers[0];
                    }
                    
                    // Indicator region highlight
                    AddIndicatorRegionHighlightToPlots(marker1, marker2);
                }
                RedrawPlots();
            }
        }

        /// <summary>
        /// Skipped when the annotation type is None. A row is highlighted when it shows a channel
        /// shared by both markers: with marker1 on {A, B} and marker2 on {B, C}, only rows showing
        /// B get one.
        /// </summary>
        public void AddIndicatorRegionHighlightToPlots(PlotterEventMarker eventMarker1, PlotterEventMarker eventMarker2)
        {
            if (_markerPlotAnnotationType == MarkerPlotAnnotationType.None)
                return;

            var channels = eventMarker1.Channels.Intersect(eventMarker2.Channels);

            foreach (var plot in customPlotsPost)
            {
                for (int i = 0; i < plot.PlotViewModel.NumberOfCharts; i++)
                {
                    if (plot.PlotViewModel.Channels[i].Select(channel => channel.Guid).Intersect(channels).Any())
                    {
                        IndicatorRegionHighlightViewModel indicatorRegionHighlight = new IndicatorRegionHighlightViewModel(eventMarker1, eventMarker2);
                        indicatorRegionHighlight.UpdateEventMarkerTimeStampEvent += OnRegionHighlightDrag;
                        indicatorRegionHighlight.DragEndEvent += OnRegionHighlightDragEnd;
                        // Rows added from the highlight come from the manager's currently selected
                        // nodes, not from these two markers alone.
                        indicatorRegionHighlight.AddToMetricsTableEvent += (sender, e) => MetricsTableOverlay(sender, new EventMarkerTreeNodeEventArgs(_plotMarkerManager.SelectedNodes));
                        indicatorRegionHighlight.ExportBetweenMarkersEvent += (sender, e) => ExportBetweenEventMarkersEvent?.Invoke(sender, e);
                        plot.PlotViewModel.AddAnnotation(i, indicatorRegionHighlight);
                    }
                }
            }
        }

        /// <summary>
        /// SingleOrDefault allows at most one highlight per row; OnMarkerSelectionChanged keeps
        /// that true by removing before it adds.
        /// </summary>
        public void RemoveIndicatorRegionHighlightFromPlots()
        {
            IAnnotationViewModel getIndicatorRegionHighlight(IEnumerable<IAnnotationViewModel> annotations)
            {
                return annotations.SingleOrDefault(m => m is IndicatorRegionHighlightViewModel);
            }

            foreach (var plot in customPlotsPost)
            {
                for (int i = 0; i < plot.PlotViewModel.NumberOfCharts; i++)
                {
                    plot.PlotViewModel.RemoveAnnotationFromPlot(i, getIndicatorRegionHighlight);
                }
            }
        }

        /// <summary>
        /// Handles a drag of a plot indicator: each heatmap is redrawn for the new X, the slider
        /// and every MainX indicator move to it, and the cross-sectional views update.
        /// </summary>
        private void OnDragCurrentXFrame(object sender, AnnotationDragDeltaEventArgs e)
        {
            var indicator = sender as CurrentFrameIndicatorViewModel;
            if (IsHeatmapAvailable)
            {
                foreach (HeatmapPlotViewModel heatmap in Heatmaps.PlotViewModels)
                {
                    UpdateHeatmapPost((double)indicator.X1, heatmap);
                }
            }

            double frame = (double)indicator.X1;
            // Setting Value in code does not raise the thumb's DragDelta, so OnDragXFrameControl
            // is not re-entered.
            currentFrameControl.currentFrameSlider.Value = frame;
            CurrentXFrame = frame;
            foreach (CustomStackedPlotViewModel cs in customPlotsPost)
            {
                var x = cs.PlotViewModel.Annotations
                        .Where(annotation => annotation.GetType() == typeof(CurrentFrameIndicatorViewModel));
                foreach (CurrentFrameIndicatorViewModel m in x)
                {
                    if (m.Name.Contains("MainX"))
                    {
                        m.X1 = frame;
                    }
                }
            }
            SetCrossSectionValuesByTime(frame);
        }

        public void OpenBigNumber()
        {
            OpenBigNumberEvent?.Invoke(this, new EventArgs());
        }

        public void OpenEventMarkers()
        {
            OpenEventMarkersEvent?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Only one converter window is kept, and an open one is closed first. Candidates are
        /// marker nodes at the top level and those directly inside groups; other node types and
        /// deeper nesting are left out.
        /// </summary>
        public void OpenPairConverterWindow()
        {
            if (Application.Current.Windows.OfType<MarkerPairConverterWindow>().Any())
            {
                _markerPairConverterWindow.Close();
            }

            List<EventMarkerTreeNode> singleMarkers = new List<EventMarkerTreeNode>();
            foreach (var node in _plotMarkerManager.EventMarkerTreeNodes)
            {
                if (node.NodeType == NodeType.Marker)
                {
                    singleMarkers.Add(node);
                }
                else if (node.NodeType == NodeType.Group)
                {
                    foreach (var child in node.Children)
                    {
                        if (child.NodeType == NodeType.Marker)
                        {
                            singleMarkers.Add(child);
                        }
                    }
                }
            }

            MarkerPairConverterViewModel markerPairConverterViewModel = new MarkerPairConverterViewModel(singleMarkers);
            markerPairConverterViewModel.RequestMarkerPairs += RequestNewEventMarkerPairs;

            _markerPairConverterWindow = new MarkerPairConverterWindow()
            {
                DataContext = markerPairConverterViewModel,
            };

            _markerPairConverterWindow.Show();

        }

        /// <summary>
        /// Sets the type on every surface's marker series in the current plots and stores it, then
        /// reruns the selection logic so highlights appear or vanish; every surface is expected to
        /// carry a marker series.
        /// </summary>
        public void ChangePlotMarkerAnnotationType(MarkerPlotAnnotationType markerAnnotationType)
        {
            foreach (CustomStackedPlotViewModel  plot in CurrentStackedPlots)
            {
                foreach(SingleSurfacePlotViewModel spvm in plot.PlotViewModel.Plots)
                {
                    var renderableSeries = (MarkersRenderableSeriesViewModel)spvm.RenderableSeriesViewModels.FirstOrDefault(s => s is MarkersRenderableSeriesViewModel);
                    renderableSeries.MarkerPlotAnnotationType = markerAnnotationType;
                }
            }
            _markerPlotAnnotationType = markerAnnotationType;

            // Redraw the annotations
            OnMarkerSelectionChanged();
        }

        public void FireZeroMoticonEvent()
        {
            ZeroMoticonEvent?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Adds each marker to the tree and to every surface's marker series while
        /// collection-changed handling is paused, then re-sorts and re-filters the tree view and
        /// reports the new tree structure to the host.
        /// </summary>
        public void AddEventIndicator(IEnumerable<IPlotterEventMarker> eventMarkers)
        {
            // Pause collection changed events
            PlotMarkerManager.PauseMarkerCollectionChanged = true;
            foreach (IPlotterEventMarker eventMarker in eventMarkers)
            {
                // A marker with no channels becomes global and is given every component's
                // channels, which requires its Channels to be a List<Guid>.
                if (eventMarker.Channels.Count() < 1)
                {
                    eventMarker.IsGlobal = true;
                    foreach (var component in Components)
                    {
                        foreach (var channel in component.Channels)
                        {
                            (eventMarker.Channels as List<Guid>).Add(channel.Guid);
                        }
                    }
                }
                PlotterEventMarker plotterEventMarker = new PlotterEventMarker(eventMarker);
                // The node's value comes from the manager for the currently selected channel,
                // shown with that channel's unit.
                PlotMarkerManager.EventMarkerTreeNodes.Add(new EventMarkerTreeNode(plotterEventMarker, _plotMarkerManager.GetEventIndicatorValue(plotterEventMarker), _plotMarkerManager.SelectedChannel?.Unit, default(EventMarkerTreeNode)));
                
                // Add the marker to the marker series of every plot
                foreach (CustomStackedPlotViewModel plot in CurrentStackedPlots)
                {
                    foreach(SingleSurfacePlotViewModel plotvm in plot.PlotViewModel.Plots)
                    {
                        var markerSeries = (plotvm.RenderableSeriesViewModels.Single(series => series is MarkersRenderableSeriesViewModel)).DataSeries as XyDataSeries<double, double>;
                        var metadata = new EventMarkerDataPointMetadata(plotterEventMarker);
                        metadata.OnDragEvent += OnMarkerDragEvent;
                        metadata.OnDragEndEvent += OnMarkerDragEndEvent;

                        if (PlotMode == PlotMode.Post)
                        {
                            // In post mode, a selection change on a marker point is also passed to
                            // the manager's tree-selection callback.
                            metadata.MarkerSelectionChanged += (sender, e) => _plotMarkerManager.externalMarkerTreeSelection?.Invoke();
                        }
                        // The point is stored at the marker's timestamp with Y 0; its metadata
                        // links back to the marker, which UpdateEventMarkerTimeStamp and
                        // RemoveEventIndicator use to find its index.
                        markerSeries.Append(plotterEventMarker.TimeStamp, 0, metadata);
                    }
                }
            }
            PlotMarkerManager.PauseMarkerCollectionChanged = false;

            if (_plotMarkerManager.MarkerSearchFilterSortViewModel != null)
                _plotMarkerManager.MarkerSearchFilterSortViewModel.sortChanged?.Invoke();
            
            if (_plotMarkerManager.MarkerSearchFilterSortViewModel != null)
                _plotMarkerManager.MarkerSearchFilterSortViewModel.filterChanged?.Invoke();

            RequestEventMarkerTreeStructureUpdate?.Invoke(
                this,
                new PlotterEventMarkerTreeStructureEventArgs(PlotMarkerManager.GetTreeStructure()));
        }

        /// <summary>
        /// Redraws markers on every surface of the current mode's plots; runs when the manager asks
        /// for a refresh and after each selection change.
        /// </summary>
        private void RedrawPlots()
        {
            foreach (CustomStackedPlotViewModel plot in (PlotMode == PlotMode.Post ? customPlotsPost : customPlots))
            {
                foreach (SingleSurfacePlotViewModel p in plot.PlotViewModel.Plots)
                {
                    p.RedrawPlotMarkers();
                }
            }
        }

        /// <summary>
        /// Wraps each pair's start and end marker nodes in a new top-level pair node. Both markers
        /// are removed from where they were found and their CanDelete flag is cleared while paired,
        /// and both IDs must resolve.
        /// </summary>
        public void AddEventMarkerPair(IEnumerable<IPlotterEventMarkerPair> eventMarkerPairs)
        {
            PlotMarkerManager.PauseMarkerCollectionChanged = true;
            foreach (var pair in eventMarkerPairs)
            {
                EventMarkerTreeNode m1 = PlotMarkerManager.FindNodeById(pair.StartMarkerGuid.Value);
                EventMarkerTreeNode m2 = PlotMarkerManager.FindNodeById(pair.EndMarkerGuid.Value);

                EventMarkerTreeNode p = new EventMarkerTreeNode(pair);

                m1.ParentNode = p;
                m2.ParentNode = p;
                m1.CanDelete = false;
                m2.CanDelete = false;
                PlotMarkerManager.RemoveNodeById(pair.StartMarkerGuid.Value);
                PlotMarkerManager.RemoveNodeById(pair.EndMarkerGuid.Value);

                p.Children.Add(m1);
                p.Children.Add(m2);
                PlotMarkerManager.EventMarkerTreeNodes.Add(p);
            }
            PlotMarkerManager.PauseMarkerCollectionChanged = false;

            PlotMarkerManager.MarkerSearchFilterSortViewModel?.sortChanged?.Invoke();
            PlotMarkerManager.MarkerSearchFilterSortViewModel?.filterChanged?.Invoke();

            RequestEventMarkerTreeStructureUpdate?.Invoke(
                this,
                new PlotterEventMarkerTreeStructureEventArgs(PlotMarkerManager.GetTreeStructure())
            );
        }

        /// <summary>
        /// Creates one node per group and moves each listed marker node into it; IDs without a node
        /// are skipped, and a group with no IDs is added empty.
        /// </summary>
        public void AddEventMarkerGroup(IEnumerable<IPlotterEventMarkerGroup> eventMarkerGroups)
        {
            PlotMarkerManager.PauseMarkerCollectionChanged = true;

            foreach (var group in eventMarkerGroups)
            {
                EventMarkerTreeNode m = new EventMarkerTreeNode(group);
                if (group.MarkerIds.Any()) // If there are children to add to the group
                {
                    foreach (Guid guid in group.MarkerIds)
                    {
                        EventMarkerTreeNode child = PlotMarkerManager.FindNodeById(guid);
                        if (child is not null)
                        {
                            PlotMarkerManager.RemoveNodeById(child.NodeId);
                            child.ParentNode = m;
                            m.Children.Add(child);
                        }                      
                    }
                }

                PlotMarkerManager.EventMarkerTreeNodes.Add(m);
            }

            PlotMarkerManager.PauseMarkerCollectionChanged = false;

            PlotMarkerManager.MarkerSearchFilterSortViewModel?.sortChanged?.Invoke();
            PlotMarkerManager.MarkerSearchFilterSortViewModel?.filterChanged?.Invoke();

            RequestEventMarkerTreeStructureUpdate?.Invoke(                                                                            
                this,
                new PlotterEventMarkerTreeStructureEventArgs(PlotMarkerManager.GetTreeStructure())
            );
        }

        /// <summary>
        /// Pairs the i-th entry of SelectedMarker1 with the i-th of SelectedMarker2 and names each
        /// pair with a 1-based suffix, so PairName Step gives Step1, Step2 and so on. The host is
        /// asked to create each pair, and then the window closes.
        /// </summary>
        public void RequestNewEventMarkerPairs(object sender, EventArgs e)
        {
            MarkerPairConverterViewModel converter = _markerPairConverterWindow.DataContext as MarkerPairConverterViewModel;

            for (int i = 0; i < converter.SelectedMarker1.Count(); i++)
            {
                var m1 = converter.SelectedMarker1[i].Marker;
                var m2 = converter.SelectedMarker2[i].Marker;

                Guid m1_guid = m1.PlotterMarker.EventId;
                Guid m2_guid = m2.PlotterMarker.EventId;

                PlotterRequestNewEventMarkerPairEventArgs newPair;
                string pairName = converter.PairName + $"{i + 1}";
                newPair = new PlotterRequestNewEventMarkerPairEventArgs(m1_guid, m2_guid, null, pairName);

                RequestNewEventMarkerPair?.Invoke(this, newPair);
            }

            _markerPairConverterWindow.Close();
        }

        public void OnRemoveEventMarkerPair(IPlotterEventMarkerPair eventMarkerPair)
        {
            // Not awaited, so this returns before the removal has run on the dispatcher.
            OnRemoveEventMarkerPair(new IPlotterEventMarkerPair[] { eventMarkerPair });
        }

        /// <summary>
        /// Removes each pair node on the UI thread, then reports the same pairs to the host.
        /// </summary>
        public async Task OnRemoveEventMarkerPair(IEnumerable<IPlotterEventMarkerPair> eventMarkerPairs)
        {
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                foreach (IPlotterEventMarkerPair eventMarkerPair in eventMarkerPairs)
                {
                    PlotMarkerManager.RemoveNodeById(eventMarkerPair.EventMarkerPairGuid);
                }

                RemoveEventMarkerPair?.Invoke(this, new PlotterEventMarkerPairEventArgs(eventMarkerPairs));
            });
        }

        public void OnRemoveEventMarkerGroup(IPlotterEventMarkerGroup eventMarkerGroup)
        {
            // Not awaited, so this returns before the groups are removed.
            OnRemoveEventMarkerGroup(new IPlotterEventMarkerGroup[] { eventMarkerGroup });
        }

        public async Task OnRemoveEventMarkerGroup(IEnumerable<IPlotterEventMarkerGroup> eventMarkerGroups)
        {
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {  
                foreach (IPlotterEventMarkerGroup eventMarkerGroup in eventMarkerGroups)
                {
                    PlotMarkerManager.RemoveNodeById(eventMarkerGroup.GroupGuid);
                }

                RemoveEventMarkerGroup?.Invoke(this, new PlotterEventMarkerGroupEventArgs(eventMarkerGroups));
            });
        }

        // UNGROUP
        public void OnUngroupEventMarkerPair(IPlotterEventMarkerPair eventMarkerPair)
        {
            // The pair's first and last children move to the pair's parent node, or to the top
            // level when it has none, and the pair node is removed.
            EventMarkerTreeNode m = PlotMarkerManager.FindNodeById(eventMarkerPair.EventMarkerPairGuid);

            EventMarkerTreeNode c1 = m.Children.FirstOrDefault();
            EventMarkerTreeNode c2 = m.Children.LastOrDefault();
            EventMarkerTreeNode p = m.ParentNode;

            c1.ParentNode = p;
            c2.ParentNode = p;

            PlotMarkerManager.RemoveNodeById(m.NodeId);

            if (p is not null)
            {
                p.Children.Add(c1);
                p.Children.Add(c2);
            }
            else
            {
                PlotMarkerManager.EventMarkerTreeNodes.Add(c1);
                PlotMarkerManager.EventMarkerTreeNodes.Add(c2);
            }

            // The host is told the pair is gone while its two markers stay in the tree.
            RemoveEventMarkerPair?.Invoke(this, new PlotterEventMarkerPairEventArgs(eventMarkerPair));
            PlotMarkerManager?.MarkerSearchFilterSortViewModel.sortChanged?.Invoke();

            RequestEventMarkerTreeStructureUpdate?.Invoke(
                this,
                new PlotterEventMarkerTreeStructureEventArgs(PlotMarkerManager.GetTreeStructure())
            );
        }

        // UNGROUP
        public void OnUngroupEventMarkerGroup(IPlotterEventMarkerGroup eventMarkerGroup)
        {
            // Removes the group from the top-level list and promotes each child to the top level
            // with no parent.
            EventMarkerTreeNode m = PlotMarkerManager.FindNodeById(eventMarkerGroup.GroupGuid);

            PlotMarkerManager.EventMarkerTreeNodes.Remove(m);

            foreach (EventMarkerTreeNode c in m.Children)
            {
                c.ParentNode = null;
                PlotMarkerManager.EventMarkerTreeNodes.Add(c);
            }
            RemoveEventMarkerGroup?.Invoke(this, new PlotterEventMarkerGroupEventArgs(eventMarkerGroup));
            PlotMarkerManager?.MarkerSearchFilterSortViewModel.sortChanged?.Invoke();

            RequestEventMarkerTreeStructureUpdate?.Invoke(
                this,
                new PlotterEventMarkerTreeStructureEventArgs(PlotMarkerManager.GetTreeStructure())
            );
        }

        /// <summary>
        /// Handles removing an indicator from the DataSeriesCollection and removing its reference from the plot metrics viewmodel
        /// Removes annotation from rendersurface and releases the marker from memory
        /// </summary>
        /// <param name="eventMarker">The marker in the TreeViewModel collection being used to decompose a PlotterEventMarker for removal from the plot</param>
        public void RemoveEventIndicator(IPlotterEventMarker eventMarker)
        {
            // Not awaited, so this returns while the loading overlay is still up and before any
            // marker is removed.
            RemoveEventIndicator(new IPlotterEventMarker[] { eventMarker });
        }

        /// <summary>
        /// Shows a loading overlay. A background-priority dispatcher pass then removes each
        /// marker's tree node once and its point from every surface's marker series; finally the
        /// manager refreshes its selection and the host is told.
        /// </summary>
        public async Task RemoveEventIndicator(IEnumerable<IPlotterEventMarker> eventMarkers)
        {
            // "Deleting Event Markers..." loading screen
            LoadingOverlayViewModel loadingOverlayViewModel = new LoadingOverlayViewModel()
            {
                LoadingMessage = Evrelix.Plotter.Properties.Resources.DeletingEventMarkers,
            };
            _overlayViewModel.Show(loadingOverlayViewModel);

            PlotMarkerManager.PauseMarkerCollectionChanged = true;
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                // The first surface finds each marker's index from its metadata, removes it right
                // away and records the index. Later surfaces replay the recorded removals in the
                // same order, which relies on every marker series holding the same markers in the
                // same order, as AddEventIndicator appends each marker to every surface in turn.
                var fixRedMarkers = true;
                var markerIndexesToRemove = new List<int>();
                foreach (CustomStackedPlotViewModel plot in CurrentStackedPlots)
                {
                    foreach (SingleSurfacePlotViewModel plotvm in plot.PlotViewModel.Plots)
                    {
                        var markerSeries = plotvm.RenderableSeriesViewModels.SingleOrDefault(series => series is MarkersRenderableSeriesViewModel).DataSeries as XyDataSeries<double, double>;
                        // SuspendUpdates batches the removals on this series into one update.
                        using (markerSeries.SuspendUpdates())
                        {
                            foreach (IPlotterEventMarker eventMarker in eventMarkers)
                            {
                                // Tree nodes are removed only on the last surface of the last
                                // stacked plot, so each marker's node goes once.
                                if (CurrentStackedPlots.Last().PlotViewModel.Plots.Last() == plotvm)
                                {
                                    PlotMarkerManager.RemoveNodeById(eventMarker.EventId);
                                }

                                if (fixRedMarkers)
                                {
                                    // Adding 1 before FirstOrDefault and subtracting it after
                                    // turns no match into -1 rather than 0: a match at index 3
                                    // gives 4 and then 3, while no match gives 0 and then -1.
                                    var index = markerSeries.Metadata.Select((value, index) => new { value, index })
                                        .Where(x => (x.value as EventMarkerDataPointMetadata).PlotterEventMarker.EventId == eventMarker.EventId)
                                        .Select(x => x.index + 1)
                                        .FirstOrDefault() - 1;
                                    markerIndexesToRemove.Add(index);
                                    markerSeries.RemoveAt(index);
                                }
                            }

                            if (!fixRedMarkers)
                            {
                                foreach (var index in markerIndexesToRemove)
                                {
                                    markerSeries.RemoveAt(index);
                                }
                            }
                        }
                        fixRedMarkers = false;
                    }
                }
            }, DispatcherPriority.Background);
            
            PlotMarkerManager.PauseMarkerCollectionChanged = false;

            // Runs after the pause is lifted, so the manager rebuilds its selection from the
            // reduced tree before the host hears of the removal.
            PlotMarkerManager.triggerSelectionRefresh?.Invoke();

            RemoveEventMarker?.Invoke(this, new PlotterEventMarkerEventArgs(eventMarkers));

            _overlayViewModel.Hide();
        }

        public void PlotMarkerManagerRequestNewEventMarkerPair(object sender, PlotterRequestNewEventMarkerPairEventArgs e)
        {
            RequestNewEventMarkerPair?.Invoke(this, e);
        }

        public void PlotMarkerManagerRequestNewEventMarkerGroup(object sender, PlotterRequestNewEventMarkerGroupEventArgs e)
        {
            RequestNewEventMarkerGroup?.Invoke(this, e);
        }

        public void PlotMarkerManagerRemoveEventMarker(object sender, PlotterEventMarkerEventArgs e)
        {
            RemoveEventIndicator(e.EventMarkers);
        }

        public void PlotMarkerManagerRemoveEventMarkerPair(object sender, PlotterEventMarkerPairEventArgs e)
        {
            OnRemoveEventMarkerPair(e.EventMarkerPairs);
        }

        public void PlotMarkerManagerRemoveEventMarkerGroup(object sender, PlotterEventMarkerGroupEventArgs e)
        {
            OnRemoveEventMarkerGroup(e.EventMarkerGroups);
        }

        private void PlotMarkerManagerUngroupEventMarkerPair(object sender, PlotterEventMarkerPairEventArgs e)
        {
            OnUngroupEventMarkerPair(e.EventMarkerPairs.First());
        }

        private void PlotMarkerManagerUngroupEventMarkerGroup(object sender, PlotterEventMarkerGroupEventArgs e)
        {
            OnUngroupEventMarkerGroup(e.EventMarkerGroups.First());
        }

        private void PlotMarkerManagerRequestTreeStructureUpdate(object sender, PlotterEventMarkerTreeStructureEventArgs e)
        {
            RequestEventMarkerTreeStructureUpdate?.Invoke(sender, e);
        }

        /// <summary>
        /// For each current plot, moves this marker's point to the marker's present timestamp,
        /// finding the point through its metadata, then redraws markers on every surface of that
        /// plot.
        /// </summary>
        private void UpdateEventMarkerTimeStamp(Guid eventId)
        {
            foreach (var plot in CurrentStackedPlots)
            {
                var markerSeriesViewModels = plot.PlotViewModel.RenderableSeries.Where(s => s is MarkersRenderableSeriesViewModel); // Should only be 1 markerSeriesViewModel per plot

                foreach (MarkersRenderableSeriesViewModel series in markerSeriesViewModels)
                {
                    var markerSeries = series.DataSeries as XyDataSeries<double, double>;
                    // The same +1/-1 step as in RemoveEventIndicator, giving -1 when no point
                    // carries this marker.
                    var index = markerSeries.Metadata.Select((value, index) => new { value, index })
                        .Where(x => (x.value as EventMarkerDataPointMetadata).PlotterEventMarker.EventId == eventId)
                        .Select(x => x.index + 1)
                        .FirstOrDefault() - 1;
                    var plotterEventMarker = _plotMarkerManager.FindMarkerById(eventId);
                    markerSeries.XValues[index] = plotterEventMarker.TimeStamp;
                }

                foreach (var plotvm in plot.PlotViewModel.Plots)
                {
                    plotvm.RedrawPlotMarkers();
                }
            }
        }

        /// <summary>
        /// A highlight drag moves both bounding markers, the first and last in the event, so both
        /// points and both indicator values are refreshed.
        /// </summary>
        private void OnRegionHighlightDrag(object sender, PlotterEventMarkerEventArgs e)
        {
            UpdateEventMarkerTimeStamp(e.EventMarkers.First().EventId);
            UpdateEventMarkerTimeStamp(e.EventMarkers.Last().EventId);
            _plotMarkerManager.SetEventIndicatorsPlotValues(e.EventMarkers.First().EventId);
            _plotMarkerManager.SetEventIndicatorsPlotValues(e.EventMarkers.Last().EventId);
        }

        /// <summary>
        /// Metrics are recalculated once when the drag ends, not on every drag step.
        /// </summary>
        private void OnRegionHighlightDragEnd(object sender, EventArgs eventArgs)
        {
            _plotMarkerManager.CalculateMetrics();
        }

        private void OnMarkerDragEvent(object sender, PlotterEventMarkerEventArgs e)
        {
            _plotMarkerManager.SetEventIndicatorsPlotValues(e.EventMarkers.First().EventId);
        }

        private void OnDragEndEvent(object sender, EventArgs e)
        {
            if (_plotMarkerManager.MarkerSearchFilterSortViewModel != null)
            {
                if (_plotMarkerManager.MarkerSearchFilterSortViewModel.SortType == MarkerSortType.TimeStamp)
                {
                    _plotMarkerManager.MarkerSearchFilterSortViewModel.sortChanged?.Invoke();
                }
            }

            
        }

        /// <summary>
        /// When the tree is sorted by timestamp, a dragged marker can change position, so the sort
        /// is run again before the metrics are recalculated.
        /// </summary>
        private void OnMarkerDragEndEvent(object sender, EventArgs e)
        {
            if (_plotMarkerManager.MarkerSearchFilterSortViewModel != null)
            {
                if (_plotMarkerManager.MarkerSearchFilterSortViewModel.SortType == MarkerSortType.TimeStamp)
                {
                    _plotMarkerManager.MarkerSearchFilterSortViewModel.sortChanged?.Invoke();
                }
            }          
            _plotMarkerManager.CalculateMetrics();
        }

        /// <summary>
        /// Builds the heatmap's grid of values at time. Each channel contributes the sample closest
        /// to time, written at the row and column the heatmap maps its guid to; a channel mapped to
        /// (1, 2) whose closest sample is 0.7 sets cell [1, 2] to 0.7.
        /// </summary>
        private void UpdateHeatmapPost(double time, HeatmapPlotViewModel heatmap)
        {
            // The grid is fixed at 4 by 4, so each mapped row and column must lie from 0 to 3;
            // cells with no channel keep 0.
            double[,] minMaxArray = new double[4, 4];

            // keys are guids of each channel
            foreach (Guid newKey in heatmap.MaizeChannelGuids.Keys)
            {
                var dataSeries = DataDepot.GetDataSeries(newKey);
                // get the data value for the current frame that user has selected
                // the nearest real indexPosition to the query time is relative to the value of the closest x position
                // 1. get the real xPosition of the query time
                var indexPosition = dataSeries.XValues.FindIndexOfClosestValue(time);
                double realXValue;
                // 2. use that position to index into values array
                if (indexPosition != -1)
                { 
                    realXValue = dataSeries.YValues.ElementAt(indexPosition);
                } else
                {
                    // in the case when it does not exist lets just have it equal 0.
                    realXValue = 0;
                }

                // 3. set this value in the plot min max
                // realXValue is the current value of the current frame in the current channel
                // assign the value for the current frame to the current value in our minmax for its corresponding channel
                minMaxArray[heatmap.MaizeChannelGuids[newKey].Item1, heatmap.MaizeChannelGuids[newKey].Item2] = realXValue;

            }

            heatmap.UpdateSampleData(minMaxArray);
        }

        #endregion Event Markers

        #region Navigation

        /// <summary>
        /// These navigation calls are ignored when no control panel exists.
        /// </summary>
        public void OnLiveTrace(object commandParameter)
        {
            PlotsControlPanel?.OnResetView(commandParameter);
        }

        public void ToggleYAxisDragBehavior()
        {
            if (PlotsControlPanel == null)
                return;
            PlotsControlPanel.IsPanSelected = !PlotsControlPanel.IsPanSelected;
        }

        public void OnCtrlZUndoCommand(object commandParameter)
        {
            PlotsControlPanel?.OnUndoCommand(commandParameter);
        }

        public void OnCtrlYRedoCommand(object commandParameter)
        {
            PlotsControlPanel?.OnRedoCommand(commandParameter);
        }

        #endregion

        #region CustomPlot

        /// <summary>
        /// Replaces the contents but keeps the same List instance, the one passed to the overlay
        /// and threshold view models.
        /// </summary>
        public void Configure(IEnumerable<IPlotterComponent> components)
        {
            Components.Clear();
            Components.AddRange(components);
        }

        /// <summary>
        /// The first call starts a live session: the data series collection is reset and a live
        /// control panel replaces the old one, whose events are unhooked first. Each call adds one
        /// multi-surface plot whose context menu follows CanCreateEventMarkers, so that flag must
        /// be set beforehand.
        /// </summary>
        public void CreateCustomStackedPlot(string id, string plotName, int initialWindowSize, PlotFactory plotFactory)
        {
            if (customPlots == null)
            {
                plotView = PlotView.Custom;
                customPlots = new List<CustomStackedPlotViewModel>();
                _dataSeriesCollection.Reset();
                if (PlotsControlPanel != null)
                {
                    PlotsControlPanel.ResetPlotSizesEventHandler -= OnResetPlotSizes;
                    PlotsControlPanel.PlotConfigurationChanged -= OnCustomStackedPlotConfigurationChanged;
                }

                PlotsControlPanel = new LivePlotsControlPanelViewModel(this);
                PlotsControlPanel.IsLivePlot = true;
                PlotsControlPanel.ResetPlotSizesEventHandler += OnResetPlotSizes;
                PlotsControlPanel.PlotConfigurationChanged += OnCustomStackedPlotConfigurationChanged;
            }
            var ctmvm = new MultiSurfaceStackedPlotViewModel(
                id,
                plotName,
                new WindowedViewportManager(initialWindowSize),
                plotFactory
            )
            { ContextMenuVisibility = CanCreateEventMarkers };
            ctmvm.PropertyChanged += OnCustomStackedPlotPropertyChanged;
            ctmvm.PlotConfigurationChanged += OnCustomStackedPlotConfigurationChanged;
            ctmvm.RenderableSeriesVisibilityChangedEvent += OnRenderableSeriesVisibilityChanged;
            var plt = new CustomStackedPlotViewModel(ctmvm);
            AddToCustomPlots(plt);
        }

        private void AddToCustomPlots(CustomStackedPlotViewModel customPlot)
        {
            //subscribe to plot view model events 
            customPlot.PlotViewModel.FullScreenEvent += OnFullScreen;
            customPlot.PlotViewModel.RequestNewEventMarkerEvent += OnPlotterRequestNewEventMarker;
            customPlot.PlotViewModel.RequestNewEventMarkerPairEvent += OnPlotterRequestNewEventMarkerPair;

            customPlots.Add(customPlot);

            //subscribe to viewport manager of the first plot only.  The plots control panel then controls XAxisMin / XAxisMax property of the rest
            if (customPlots.Count == 1)
            {
                customPlot.PlotViewModel.ViewportManager.WindowIntervalChanged += PlotsControlPanel.OnWindowIntervalChanged;
                customPlot.PlotViewModel.ViewportManager.CollectionModeChanged += PlotsControlPanel.OnCollectionModeChanged;
            }
        }

        // Send the event from the base plots up a level
        private void OnResetPlotSizes(object sender, EventArgs args)
        {
            // Raised without a null check, so a handler must be attached to
            // OnResetPlotSizesHandler before the panel asks for a reset.
            OnResetPlotSizesHandler(sender, args);
        }

        private void OnCustomStackedPlotConfigurationChanged(object sender, PlotterPlotConfigurationChangedEventArgs args)
        {
            PlotConfigurationChanged?.Invoke(sender, args);
        }

        /// <summary>
        /// Marks colour maps available, creates the heatmap container on the first call, and adds
        /// one heatmap per component whose SensorId equals comp's. The window is shown only on that
        /// first call and only when openView is true.
        /// </summary>
        public void CreateHeatmapWindow(IPlotterComponent comp, bool openView, int[] heatmapChannelIndices, Guid plotId)
        {
            if (PlotsControlPanel != null)
                PlotsControlPanel.IsColorMapAvailable = true;
            var viewVisibleAtStart = false;
            if (Heatmaps == null)
            {
                Heatmaps = new HeatmapStackedPlotViewModel(openView, this);
                viewVisibleAtStart = true;
            }

            // add plot for each Type 8 component
            foreach (IPlotterComponent component in Components)
            {
                if (component.SensorId == comp.SensorId)
                {
                    // The index given is the heatmap's position in the container, counted before
                    // it is added.
                    HeatmapPlotViewModel htmvm = new HeatmapPlotViewModel(Heatmaps.PlotViewModels.Count, component, Heatmaps, heatmapChannelIndices)
                    {
                        PlotId = plotId
                    };
                    Heatmaps.AddPlotToView(htmvm);
                    htmvm.MinMaxChanged += Heatmap_MinMaxChanged;
                }
            }

            if (viewVisibleAtStart & openView)
            {
                Heatmaps.ShowView();
                if (PlotsControlPanel != null)
                    PlotsControlPanel.SetColorMapButtonText(true);
            }
        }

        private void Heatmap_MinMaxChanged(object sender, PlotterPlotConfigurationChangedEventArgs e)
        {
            PlotConfigurationChanged?.Invoke(this, e);
        }

        private BigNumberViewModel CreateBigNumberPlot(Guid id, string channelName, string unit, bool forceNoDecimal = false)
        {
            return new BigNumberViewModel()
            {
                ChannelName = channelName,
                ChannelId = id,
                Unit = unit,
                ForceNoDecimal = forceNoDecimal,
            };
        }

        /// <summary>
        /// Turns big numbers on and open, then adds one panel holding a big number per channel.
        /// When channelIds, units and channelNames differ in length the panel is added empty;
        /// forceNoDecimal must be at least as long as channelIds.
        /// </summary>
        public void CreateMultiChannelBigNumber(IPlotterComponent comp, List<Guid> channelIds, List<string> channelNames, String title, List<string> units, string plotName, List<bool> forceNoDecimal, Guid plotId)
        {
            BigNumberEnabled = true;
            IsBigNumberOpen = true;
            if (PlotsControlPanel != null)
                PlotsControlPanel.BigNumberEnabled = true;
            if (bigNumberPlots == null)
            {
                bigNumberPlots = new List<MultiChannelBigNumberViewModel>();
            }
            ObservableCollection<BigNumberViewModel> bigNumbers = new ObservableCollection<BigNumberViewModel>();
            // create a big number for each channel id in the list
            if (channelIds.Count == units.Count && channelIds.Count == channelNames.Count)
            {
                for (int i = 0; i < channelIds.Count; ++i)
                {
                    bigNumbers.Add(CreateBigNumberPlot(channelIds[i], channelNames[i], units[i], forceNoDecimal[i]));
                }
            }
            // add plot for each Type 8 component
            bigNumberPlots.Add(new MultiChannelBigNumberViewModel(bigNumbers, plotName, title, plotId, comp));

            // Only comp's channels whose guid is in channelIds go to the depot.
            var chans = comp.Channels.FindAll(x => channelIds.Exists(id => id == x.Guid));

            DataDepot.AddNewChannels(chans);
        }

        /// <summary>
        /// The first call creates the window and its view model; later calls add a collection to
        /// the same window, which is shown only on that first call.
        /// </summary>
        public void CreateBarChartCollection(List<IPlotterChannel> channelIds, string title, string[] colors, Guid plotId, List<double> yThresholds)
        {
            DoubleRange savedRange;

            BarChartEnabled = true;
            IsBarChartOpen = true;

            var barChartInit = barChartWindowViewModel == null;
            if (barChartInit)
            {
                // Whether the charts run in post mode is fixed here, when the window view model is
                // first created.
                barChartWindowViewModel = new BarChartCollectionsViewModel(PlotMode == PlotMode.Post);
                barChartWindowView = new BarChartWindow
                {
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                barChartWindowView.Closed += BarChartWindowView_Closed;
                barChartWindowView.Collections.DataContext = barChartWindowViewModel;
                barChartWindowView.Title = Evrelix.Plotter.Properties.Resources.TrignoDiscover;
            }

            BarChartCollectionViewModel newBarChartCollection = new BarChartCollectionViewModel(channelIds, title, colors, plotId, yThresholds);
            newBarChartCollection.ThresholdChanged += BarChart_ThresholdChanged;
            newBarChartCollection.PlotViewModel.PlotConfigurationChanged += BarChart_ThresholdChanged;
            BarCharts.Add(newBarChartCollection);

            // A saved y range for plotId is applied at Loaded priority, after pending layout and
            // render work for the new chart.
            if (_barChartYAxisRanges.TryGetValue(plotId, out savedRange))
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    if (newBarChartCollection?.PlotViewModel?.ViewportManager != null)
                    {
                        newBarChartCollection.PlotViewModel.ViewportManager.YAxisRange = savedRange;
                    }
                }, System.Windows.Threading.DispatcherPriority.Loaded);
            }

            if (barChartInit)
                barChartWindowView.Show();
        }

        // When the user hits the X to close the bar chart.
        private void BarChartWindowView_Closed(object sender, EventArgs e)
        {
            // The y ranges are saved before the chart is marked closed, so OpenCloseBarChart can
            // restore them in a new window.
            SaveBarChartYAxisRanges();
            IsBarChartOpen = false;
            if (PlotsControlPanel != null)
                PlotsControlPanel.SetBarChartOpenClose(IsBarChartOpen);
        }

        // When the user toggles the button to open/close the bar chart again (instead of just restarting it)
        public void OpenCloseBarChart()
        {
            // Does nothing until a bar-chart collection exists. Reopening builds a new window
            // bound to the existing view model, which keeps its collections, then restores the
            // saved y ranges.
            if(BarChartEnabled)
            {
                if(IsBarChartOpen) // its open, close it
                {
                    IsBarChartOpen = false;
                    barChartWindowView?.Close();
                } else
                {
                    IsBarChartOpen = true;
                    barChartWindowView = new BarChartWindow
                    {
                        Owner = Application.Current.MainWindow,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    };
                    barChartWindowView.Closed += BarChartWindowView_Closed;
                    barChartWindowView.Collections.DataContext = barChartWindowViewModel;
                    barChartWindowView.Title = Evrelix.Plotter.Properties.Resources.TrignoDiscover;
                    barChartWindowView.Show();
                    RestoreBarChartYAxisRanges();
                }
                
            }
        }

        private void BarChart_ThresholdChanged(object sender, PlotterPlotConfigurationChangedEventArgs e)
        {
            PlotConfigurationChanged?.Invoke(sender, e);
        }

        private void SaveBarChartYAxisRanges()
        {
            if (BarCharts == null)
                return;

            foreach (var barChart in BarCharts)
            {
                if (barChart?.PlotViewModel?.ViewportManager?.YAxisRange != null)
                {
                    DoubleRange _yAxisRange = barChart.PlotViewModel.ViewportManager.YAxisRange;
                    // Stores a copy keyed by PlotId, so later changes to the chart's range leave
                    // the saved one intact and a recreated collection with the same PlotId can
                    // find it.
                    _barChartYAxisRanges[barChart.PlotId] = new DoubleRange(_yAxisRange.Min, _yAxisRange.Max); // Make a copy
                }
            }
        }

        public void SaveBarChartYAxisRangesForModeTransition()
        {
            SaveBarChartYAxisRanges();
        }

        /// <summary>
        /// Saving first lets CreateBarChartCollection restore the ranges when collections with the
        /// same PlotIds are added again.
        /// </summary>
        public void ClearBarChartCollections()
        {
            SaveBarChartYAxisRanges();
            if (BarCharts != null)
                BarCharts.Clear();
        }

        private void RestoreBarChartYAxisRanges()
        {
            if (BarCharts == null || _barChartYAxisRanges.Count == 0)
                return;

            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                foreach (var barChart in BarCharts)
                {
                    if (_barChartYAxisRanges.TryGetValue(barChart.PlotId, out DoubleRange _yAxisRange))
                    {
                        if (barChart?.PlotViewModel?.ViewportManager != null)
                        {
                            barChart.PlotViewModel.ViewportManager.YAxisRange = _yAxisRange;
                        }
                    }
                }
            }, System.Windows.Threading.DispatcherPriority.Loaded);
        }

        public void EnableMoticon()
        {
            MoticonEnabled = true;
        }

        #endregion

        #region CustomUniform
        /// <summary>
        /// Same start-of-session handling as CreateCustomStackedPlot, except the new panel gets no
        /// reset or configuration handlers and the plot's configuration and visibility events are
        /// not forwarded. These uniform plots are the ones fed by the Update overload that takes
        /// plain value lists.
        /// </summary>
        public void CreateUniformStackedPlot(string id, string plotName, int initialWindowSize, PlotFactory plotFactory)
        {
            if (customPlots == null)
            {
                plotView = PlotView.Custom;
                customPlots = new List<CustomStackedPlotViewModel>();
                _dataSeriesCollection.Reset();
                PlotsControlPanel = new LivePlotsControlPanelViewModel(this);
            }
            var ctmvm = new UniformBaseStackedPlotViewModel(id, plotName, new WindowedViewportManager(initialWindowSize), plotFactory)
            {
                CachedDataLength = POST_CACHED_DATA_LENGTH,
            };
            ctmvm.PropertyChanged += OnCustomStackedPlotPropertyChanged;
            var plt = new UniformCustomStackedPlotViewModel(ctmvm);
            AddToCustomPlots(plt);
        }

        /// <summary>
        /// Only the first live plot with a matching name changes; a missing live list or an unknown
        /// name does nothing.
        /// </summary>
        public void SetNumberofCharts(string plotName, int charts)
        {
            if (customPlots == null)
                return;

            // Go through all our custom plots and update the one that has the matching name
            foreach (var plot in customPlots)
            {
                if (plot.PlotViewModel.Name == plotName)
                {
                    // Update the number of plots in this custom plot
                    plot.PlotViewModel.NumberOfCharts = charts;
                    break;
                }
            }
        }     

        public void ApplyChanneltoChart(string plotName, int rowIndex, Guid channelGuid)
        {
            ApplyChannelstoChart(plotName, rowIndex, new Guid[] { channelGuid });
        }

        /// <summary>
        /// The named plot must exist in the live list. Channels are collected in guid order;
        /// unknown guids are skipped, and a guid found in several components is added once per
        /// component.
        /// </summary>
        public void ApplyChannelstoChart(string plotName, int rowIndex, Guid[] channelGuids)
        {
            // Get the custom plot we are to update
            CustomStackedPlotViewModel plot = null;
            foreach (var curPlot in customPlots)
            {
                if (curPlot.PlotViewModel.Name == plotName)
                {
                    plot = curPlot;
                    break;
                }
            }

            // Create a list of all the channels based on the channel list we got
            // Plus, send all of these channels to the plot data depot
            var channels = new List<IPlotterChannel>();
            for (int i = 0; i < channelGuids.Length; i++)
            {
                // Find a channel for each guid
                foreach (var component in Components)
                {
                    foreach (var channel in component.Channels)
                    {
                        if(channel.Guid == channelGuids[i])
                        {
                            channels.Add(channel);
                            break;
                        }
                    }
                }
            }

            // Channels are registered with the depot, using the live cache size, before the row is
            // given them.
            DataDepot.AddNewChannels(channels, LiveDataCacheSizeSeconds);

            // Apply all the channels to the correct row in the plot
            plot.PlotViewModel.ApplyChannelstoChart(rowIndex, channels);

            // Check if we need a binding for any of the new Y-Axis
            foreach (var channel in channels)
            {
                // One y-axis binding is kept per channel type: the first axis whose name contains
                // the row index as text gets a two-way binding to its VisibleRange. Matching is by
                // substring, so for row 1 any axis name containing 1 qualifies.
                if (!channelTypeBindings.Keys.Contains(channel.ChannelType.ToString()))
                {
                    foreach (var yAxis in plot.PlotViewModel.YAxes)
                    {
                        if (yAxis.Name.Contains(rowIndex.ToString()) && !channelTypeBindings.Keys.Contains(channel.ChannelType.ToString()))
                        {
                            Binding yAxisBinding = new Binding("VisibleRange")
                            {
                                Source = yAxis,
                                Mode = BindingMode.TwoWay,
                            };
                            channelTypeBindings.Add(channel.ChannelType.ToString(), yAxisBinding);
                            break;
                        }
                    }
                }
                    
            }
        }
        
        /// <summary>
        /// Needs a live plot with this name and an existing bigNumberPlots list, which
        /// CreateMultiChannelBigNumber creates.
        /// </summary>
        public void ApplyBigNumberToPlot(string plotName, int rowIndex)
        {
            // Get the custom plot we are to update
            CustomStackedPlotViewModel plot = null;
            foreach (var curPlot in customPlots)
            {
                if (curPlot.PlotViewModel.Name == plotName)
                {
                    plot = curPlot;
                    break;
                }
            }
            MultiChannelBigNumberViewModel m = plot.PlotViewModel.Plots[rowIndex].AddBigNumberToPlot();
            bigNumberPlots.Add(m);
        }

        /// <summary>
        /// The first big number with this plotId is given the channels, and an unmatched plotId
        /// does nothing; bigNumberPlots must already exist.
        /// </summary>
        public void SetInStreamCalibrationChannel(Guid plotId, List<IPlotterChannel> calChannels, IPlotterChannel progressChan)
        {
            // find the custom big number and tell it what channels are being used for cal
            MultiChannelBigNumberViewModel toCal = null;
            foreach (MultiChannelBigNumberViewModel b in bigNumberPlots)
            {
                if (b.PlotId == plotId)
                {
                    toCal = b;
                    break;
                }  
            }
            if(toCal != null)
            {
                toCal.SetInStreamCalibrationChannel(calChannels, progressChan.Guid);
                PlotDataDepot.Instance.AddNewChannel(progressChan); // don't need to track cal channels

            }           
        }

        public void SetChannelColor(string plotName, Guid channelGuid, string color)
        {
            // Go through our custom plots, get the right one, and pass to to an update the right indexed channel  
            foreach (var plot in customPlots)
            {
                if (plot.PlotViewModel.Name == plotName)
                {
                    plot.PlotViewModel.ApplyColortoChannel(channelGuid, color);
                    break;
                }
            }
        }

        /// <summary>
        /// channelGuids and colors are parallel arrays, and colors must be at least as long as
        /// channelGuids.
        /// </summary>
        public void SetChannelColors(string plotName, Guid[] channelGuids, string[] colors)
        {
            // Go through our custom plots, get the right one, and pass to to an update the right indexed channel  
            foreach (var plot in customPlots)
            {
                if (plot.PlotViewModel.Name == plotName)
                {
                    for (int i = 0; i < channelGuids.Length; i++)
                    {
                        plot.PlotViewModel.ApplyColortoChannel(channelGuids[i], colors[i]);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Live stacked plots are searched before big-number panels; the result is null when
        /// neither has the name.
        /// </summary>
        public UserControl GetCustomChart(string plotName)
        {
            // Go through our custom plots, pass the call back so it can get the right one out into us
            foreach (var plot in (customPlots ?? new List<CustomStackedPlotViewModel>()))
            {
                if (plot.PlotViewModel.Name == plotName)
                {
                    return plot.GetView();
                }
            }
            // if no plot found, check the big number plots
            foreach (MultiChannelBigNumberViewModel m in (bigNumberPlots ?? new List<MultiChannelBigNumberViewModel>()))
            {
                if (m.Name == plotName)
                {
                    return m.View;
                }
            }
            // Whatever it was, it didn't work out, return nothing
            return null;
        }

        public UserControl GetCustomPostChart(string plotName)
        {
            // Go through our custom plots, pass the call back so it can get the right one out into us
            foreach (var plot in customPlotsPost)
            {
                if (plot.PlotViewModel.Name == plotName)
                {
                    return plot.GetView();
                }
            }
            // Whatever it was, it didn't work out, return nothing
            return null;
        }

        public UserControl GetPlotControlPanel()
        {
            return PlotsControlPanel.View;
        }

        /// <summary>
        /// Builds an overview only in post mode, and only when the first post plot has series. Rows
        /// that show the channel get a fresh zoom history, and the overview draws that channel's
        /// data series (or the first post series when none matches) between the data bounds. It is
        /// registered as a range handler so it follows plot ranges, and each call registers
        /// another.
        /// </summary>
        public Control GetChartOverview(Guid channelGuid)
        {
            if (PlotMode == PlotMode.Post)
            {
                if(customPlotsPost.Count > 0 && customPlotsPost[0].PlotViewModel.RenderableSeries.Count > 0)
                {
                    foreach (var plot in customPlotsPost)
                    {
                        // find index where channel guid is found
                        foreach (var row in plot.PlotViewModel.Channels)
                        {
                            foreach (var chan in row.Value)
                            {
                                if (chan.Guid == channelGuid)
                                {
                                    plot.PlotViewModel.Plots[row.Key].View.plotSurface.ZoomHistoryManager = new ZoomHistoryManager();
                                }
                            }
                        }
                    }
                    // find the renderableSeriesViewModel in the post plots with the right channel guid
                    var result = GetRenderableSeriesByChannelIndex(channelGuid);
                    var firstRenderable = result ?? customPlotsPost[0].PlotViewModel.RenderableSeries[0];
                    LineRenderableSeriesViewModel newLineRenderable = new LineRenderableSeriesViewModel
                    {
                        DataSeries = firstRenderable.DataSeries,
                    };

                    var lastRow = customPlotsPost[0].PlotViewModel.Plots[0];
                    OverviewViewModel = new OverviewViewModel(newLineRenderable, _visibleRangeMin, _visibleRangeMax, newRange =>
                    {
                        // Ranges from the overview are applied as given, without GetBoundedRange.
                        UpdateXAxisVisibleRange(newRange, customPlotsPost);
                    });
                    OverviewViewModel.XAxis = lastRow.View.XAxis;
                    OverviewViewModel.SelectedRangeChanged += (s, e) => UpdateXAxisVisibleRange(e.Range, customPlotsPost);
                    _visibleRangeChangedHandlers.Add(OverviewViewModel);
                    return OverviewViewModel.OverviewControl;
                }
            }
            
            return null;
            
        }

        public Control GetCurrentFrameControl()
        {
            return currentFrameControl;
        }

        public void SetPlotModeConfiguration()
        {
            PlotMode mode = PlotMode;
            switch (mode)
            {
                case PlotMode.Post:
                    break;
                default:
                    break;
            }
        }

        public void SetColorMapProperties(IStackedColorMapProperties props)
        {
            if (Heatmaps != null)
            {
                if (Heatmaps.IsLegendPossible)
                {
                    Heatmaps.IsLegendEnabled = props.IsSharedLegendOn;
                } 
                else
                {
                    Heatmaps.IsLegendEnabled = false;
                }         
                Heatmaps.ToggleChannelNames(props.AreLabelsOn);
                Heatmaps.ColorPaletteType = props.ColorPaletteType;
                if (!Heatmaps.IsLegendEnabled)
                    Heatmaps.MinMax = new DoubleRange(props.LegendMinMax.Item1, props.LegendMinMax.Item2);
                foreach (HeatmapPlotViewModel heatmap in Heatmaps.PlotViewModels)
                {
                    var cms = props.ColorMaps.Where(p => p.ComponentSensorId == heatmap.Component.SensorId);
                    if (cms.Any())
                    {
                        var cm = cms.First();
                        heatmap.RotateColorMap(cm.RotationAngle);
                        heatmap.MinMax = new DoubleRange(cm.LegendMinMax.Item1, cm.LegendMinMax.Item2);
                        heatmap.IsLegendEnabled = !Heatmaps.IsLegendEnabled;
                    }
                }
                if (Heatmaps.IsLegendEnabled)
                    Heatmaps.MinMax = new DoubleRange(props.LegendMinMax.Item1, props.LegendMinMax.Item2);
            }
        }

        /// <summary>
        /// async void, so callers cannot await it. Workers are stopped one at a time, then every
        /// handler, overviews included, is dropped; if an exception occurs it is traced and the
        /// list is left as it was.
        /// </summary>
        public async void ClearLoadingWorker()
        {
            try
            {
                foreach (Evrelix.Plotter.Utility.Data.IHandleVisibleRangeChanges loader in _visibleRangeChangedHandlers)
                {
                    if (loader is Evrelix.Plotter.Utility.Data.DataLoadingWorker worker)
                    {
                        await worker.StopWorkerAsync();
                    }
                }
                _visibleRangeChangedHandlers.Clear();
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        /// <summary>
        /// Switches to post mode, and the order matters. PlotMode is set first so
        /// CurrentStackedPlots points at the new post list. The new panel is assigned while the
        /// live plots still exist, so the old panel is unhooked from them. Only then are the live
        /// plots torn down and the worker started.
        /// </summary>
        public void EnterPostMode(
            ILoggerFactory loggerFactory,
            Evrelix.Plotter.Utility.Data.IDataLoadingProgressUpdater dataLoadingProgressUpdater,
            Evrelix.Plotter.Utility.Data.IDataProvider dataProvider, 
            int dataRangeSeconds,
            double maxVisibleWindowSizeRelativeToDataWindow,
            double loadThresholdPercent)
        {
            ILogger<PlotterViewModel> logger = loggerFactory.CreateLogger<PlotterViewModel>();
            
            bool showAutoScale = false;
                
            // switch to post mode with a fresh set of post plots
            PlotMode = PlotMode.Post;
            customPlotsPost = new List<CustomStackedPlotViewModel>();

            // Remove event handlers
            foreach (var plot in customPlotsPost)
            {
                plot.PlotViewModel.PropertyChanged -= OnCustomStackedPlotPostPropertyChanged;
                plot.PlotViewModel.FullScreenEvent -= OnFullScreen;
                plot.PlotViewModel.RequestNewEventMarkerEvent -= OnPlotterRequestNewEventMarker;
                plot.PlotViewModel.RequestNewEventMarkerPairEvent -= OnPlotterRequestNewEventMarkerPair;
                plot.PlotViewModel.RenderableSeriesVisibilityChangedEvent -= OnRenderableSeriesVisibilityChanged;
            }

            // remove data series fifo capacity
            foreach (var guid in DataDepot.ChannelGuids)
            {
                // A null FIFO capacity lets each series hold the whole recording instead of a
                // rolling window.
                DataDepot.GetDataSeries(guid).FifoCapacity = null;
            }

            // The ratio is forced into 0.1 to 1.0, and a warning is logged when it had to change.
            if (maxVisibleWindowSizeRelativeToDataWindow < 0.1 || maxVisibleWindowSizeRelativeToDataWindow > 1.0)
            {
                var temp = maxVisibleWindowSizeRelativeToDataWindow;
                maxVisibleWindowSizeRelativeToDataWindow = Math.Clamp(maxVisibleWindowSizeRelativeToDataWindow, 0.1, 1.0);
                logger.LogWarning("{argumentName} '{argumentValue}' outside of expected range (0.1, 1]. Value set to '{newValue}'.", nameof(maxVisibleWindowSizeRelativeToDataWindow), temp ,maxVisibleWindowSizeRelativeToDataWindow);
            }

            // Example: dataRangeSeconds 300 with ratio 0.25 gives 75 s; a ratio of 1.5 is clamped
            // to 1.0 and gives 300 s, and the cast truncates 75.6 to 75.
            _maxVisibleRangeSeconds = (int)(dataRangeSeconds * maxVisibleWindowSizeRelativeToDataWindow);
            _visibleRangeMin = 0;
            // Total recorded time is concatenated frames times concatenation length times
            // FRAME_INTERVAL, so 1000 frames with length 10 give 135 s.
            _visibleRangeMax = dataProvider.TotalNumConcatenatedFrames * dataProvider.FrameConcatenationLength * FRAME_INTERVAL;

            // Initialize post plot control panel
            PlotsControlPanel = new PostPlotsControlPanelViewModel(this);
            PlotsControlPanel.IsLivePlot = false;
            PlotsControlPanel.ResetPlotSizesEventHandler += OnResetPlotSizes;
            PlotsControlPanel.PlotConfigurationChanged += OnCustomStackedPlotConfigurationChanged;

            // Post plots start with a 10 s window.
            double initWindow = 10;
            // Create the post plots from the live plots
            foreach (CustomStackedPlotViewModel p in customPlots)
            {
                BaseStackedPlotViewModel orgM = p.PlotViewModel;
                MultiSurfaceStackedPlotViewModel newM = new MultiSurfaceStackedPlotViewModel(
                    orgM.Name,
                    orgM.PlotTitle,
                    new WindowedViewportManager(initWindow),
                    orgM.PlotFactory
                )
                {
                    ContextMenuVisibility = CanCreateEventMarkers,
                };
                newM.PropertyChanged += OnCustomStackedPlotPostPropertyChanged;
                newM.FullScreenEvent += OnFullScreen;
                newM.RequestNewEventMarkerEvent += OnPlotterRequestNewEventMarker;
                newM.RequestNewEventMarkerPairEvent += OnPlotterRequestNewEventMarkerPair;
                newM.RenderableSeriesVisibilityChangedEvent += OnRenderableSeriesVisibilityChanged;

                // Copy the rest of the orginal plot's content over
                BaseStackedPlotViewModel.CopyContent(orgM, newM);
                // Collecting is switched off after CopyContent has brought over the live plot's
                // content.
                newM.ViewportManager.IsCollecting = false;

                // ensure consistency between post plot and post plot overview by setting their x-axis maxima
                newM.ViewportManager.XMax = _visibleRangeMax;

                CustomStackedPlotViewModel newP = new CustomStackedPlotViewModel(newM);
                customPlotsPost.Add(newP);
            }

            var framer = new FrameTimeToIndexConverter(dataProvider.FrameConcatenationLength);
            // One past the concatenated-frame index that the converter gives for dataRangeSeconds.
            var postLoadThreshold = framer.GetConcatenatedFrameIndex(dataRangeSeconds) + 1;
            var plotDataManager = new PlotDataManager(DataDepot, framer);
            var loader = new DataLoadingWorker(
                loggerFactory.CreateLogger<Evrelix.Plotter.Utility.Data.DataLoadingWorker>(),
                dataLoadingProgressUpdater,
                plotDataManager,
                dataProvider,
                framer,
                postLoadThreshold,
                loadThresholdPercent);
            // Registering the loader here means every later x-range change reaches it.
            _visibleRangeChangedHandlers.Add(loader);

            logger.LogInformation(
                "\r\nData range: {dataRange}; {dataRangeSeconds}s\r\nMax Visible Range: {maxVisibleRange}; {maxVisibleRangeSeconds}s",
                TimeSpan.FromSeconds(dataRangeSeconds).ToString("g"),
                dataRangeSeconds,
                TimeSpan.FromSeconds(_maxVisibleRangeSeconds).ToString("g"),
                _maxVisibleRangeSeconds);


            if (customPlotsPost.Count > 0)
            {
                // As with live plots, only the first post plot reports collection-mode changes to
                // the panel; its first surface also gets a new zoom history.
                customPlotsPost.First().PlotViewModel.ViewportManager.CollectionModeChanged += PlotsControlPanel.OnCollectionModeChanged;
                customPlotsPost.First().PlotViewModel.Plots.First().View.plotSurface.ZoomHistoryManager = new ZoomHistoryManager();
            }

            foreach (CustomStackedPlotViewModel plot in customPlots)
            {
                ClearPlotViewModelReferences(plot, OnCustomStackedPlotPropertyChanged);
            }
            // After this only the post list exists, and a later CreateCustomStackedPlot would
            // start a new live session.
            customPlots = null;

            _dataSeriesCollection.Reset();
            PlotsControlPanel.IsYAxisAutoScale = showAutoScale;

            // Start collecting post data to fill empty data series
            loader.StartWorker();
            // The marker manager is given the depot and the recorded length (XMax) after the
            // worker has started.
            PlotMarkerManager.dataDepot = DataDepot;
            PlotMarkerManager.PostPlotsCollectionTime = DataDepot.XMax;
            PlotMarkerManager.PopulateSensorChannelInformation(Components);
        }

        private void AddNaNValuesToPostPlotData(Dictionary<Guid, List<(double, double)>>[] data, double maxTime)
        {
            foreach (var channel in data[0])
            {
                if (channel.Value.Count == 0)
                {
                    channel.Value.Add((0, double.NaN));
                }

                if (data[data.Length - 1][channel.Key].Count == 0 || !(data[data.Length - 1][channel.Key].Last().Item1 < maxTime))
                {
                    data[data.Length - 1][channel.Key].Add((maxTime, double.NaN));
                }
            }
        }

        // Efficient guid increment adapted from this discussion: https://stackoverflow.com/questions/9195551/is-there-a-possibility-to-increment-guidcore-build-like-integer-in-csharp
        private Guid GuidPlusOne(Guid guid)
        {
            // Adds one by incrementing bytes in the listed order; Any stops at the first byte that
            // does not wrap to zero, so a byte at 255 rolls over and carries into the next one.
            int[] GUID_FIELD_ORDER = new int[] { 15, 14, 13, 12, 11, 10, 9, 8, 6, 7, 4, 5, 0, 1, 2, 3 };
            var bytes = guid.ToByteArray();
            return new Guid(GUID_FIELD_ORDER.Any(i => ++bytes[i] != 0) ? bytes : new byte[16]);
        }

        private Guid GuidMinusOne(Guid guid)
        {
            int[] GUID_FIELD_ORDER = new int[] { 15, 14, 13, 12, 11, 10, 9, 8, 6, 7, 4, 5, 0, 1, 2, 3 };
            var bytes = guid.ToByteArray();
            return new Guid(GUID_FIELD_ORDER.Any(i => --bytes[i] != 0) ? bytes : new byte[16]);
        }

        /// <summary>
        /// For each chart row, the first channel with a saved limit under its own guid or a guid
        /// one above or below sets the row's axes. Rows with no match get default scaling in post
        /// mode and are left alone in live mode.
        /// </summary>
        private void SetYAxesLimits(Dictionary<Guid, (double, double)> yAxesLimits, List<CustomStackedPlotViewModel> stackedPlots, bool defaultToAutoScale=false)
        {
            if (stackedPlots == null)
                return;

            if (yAxesLimits != null && yAxesLimits.Count > 0)
            {
                bool userToggledAutoscale = false;
                foreach (CustomStackedPlotViewModel plot in stackedPlots)
                {
                    for (int i = 0; i < plot.PlotViewModel.Plots.Count; ++i)
                    {
                        List<IPlotterChannel> channels = plot.PlotViewModel.Channels[i];
                        SingleSurfacePlotViewModel plt = plot.PlotViewModel.Plots[i];

                        bool updatedPlotWithCustomYAxis = false;

                        // First pass checks for a guid match
                        foreach (IPlotterChannel channel in channels)
                        {
                            // Check if the channel has a different custom axis saved
                            // AND update it if so
                            Guid index = Guid.Empty;
                            // Adjacent guids are checked too, so a limit saved under a guid one
                            // apart still applies to this channel.
                            var plusOne = GuidPlusOne(channel.Guid);
                            var minusOne = GuidMinusOne(channel.Guid);
                            if (yAxesLimits.ContainsKey(channel.Guid))
                            {
                                index = channel.Guid;
                            }
                            else if (yAxesLimits.ContainsKey(plusOne))
                            {
                                index = plusOne;
                            }
                            else if (yAxesLimits.ContainsKey(minusOne))
                            {
                                index = minusOne;
                            }

                            if (index != Guid.Empty)
                            {
                                updatedPlotWithCustomYAxis = true;
                                userToggledAutoscale = true;

                                // Apply any of the Y-Axes Min/Max from the previously stored configuration file
                                (double min, double max) = yAxesLimits[index];
                                // Both ends must be nonzero: (-5, 5) is applied, while (0, 10), or
                                // the (0, 0) that GetYAxesLimits writes for a row without axes,
                                // turns on auto scaling for the row.
                                if (min != 0 && max != 0)
                                {
                                    plt.SetYAxesBounds(min, max);                                    
                                }
                                else
                                {
                                    //If the if was unable to create proper limits, SetYAxesBounds with no params will set it to auto scale.
                                    plt.SetYAxesBounds();
                                }
                                break;
                            }
                            
                        }

                        // When view first opens, scale yAxes to default sensor values
                        if (!updatedPlotWithCustomYAxis && PlotMode == PlotMode.Post)
                        {
                            // default scale when plot contains guids that have not been applied by any config
                            plt.SetYAxesBounds();                       
                        }
                            

                    }

                }

                // Auto scaling is switched on only when the sentinel is present and at least one
                // row matched; with no limits at all, defaultToAutoScale decides. Either path
                // needs a control panel.
                if (userToggledAutoscale && yAxesLimits.ContainsKey(_autoScaleID))
                {
                    PlotsControlPanel.IsYAxisAutoScale = true;
                }
            }
            else if (defaultToAutoScale)
            {
                PlotsControlPanel.IsYAxisAutoScale = true;
            }
        }

        public void SetYAxesLimits(Dictionary<Guid, (double, double)> yAxesLimits)
        {
            SetYAxesLimits(yAxesLimits, customPlots);
        }

        /// <summary>
        /// Post plots fall back to auto scaling when no limits are supplied.
        /// </summary>
        public void SetYAxesLimitsPost(Dictionary<Guid, (double, double)> yAxesLimits)
        {
            SetYAxesLimits(yAxesLimits, customPlotsPost, true);
        }

        /// <summary>
        /// Returns the first post series for this channel.
        /// </summary>
        public TrignoChannelRenderableSeriesViewModel GetRenderableSeriesByChannelIndex(Guid channelGuid)
        {
            foreach (var plot in customPlotsPost)
            {
                      
                foreach (var renderable in plot.PlotViewModel.RenderableSeries.Where(s => s is TrignoChannelRenderableSeriesViewModel))
                {
                    if ((renderable as TrignoChannelRenderableSeriesViewModel).ChannelGuid == channelGuid)
                    {
                        return renderable as TrignoChannelRenderableSeriesViewModel;
                    }
                }
                
            }
            // channel not found, return null
            return null;
        }

        public IEnumerable<IPlotInfo> GetPlotInfoForConfigurationFile()
        {
            var plots = new List<IPlotInfo>();
            foreach (var plot in CurrentStackedPlots)
            {
                IPlotInfo pltinfo = new PlotInfo()
                {
                    PlotId = plot.PlotViewModel.PlotId,
                };
                plots.Add(pltinfo);
            }
            return plots;
        }

        /// <summary>
        /// Clears series data on both plot lists and in the depot and restarts the static channel
        /// counter; plots and panels stay in place.
        /// </summary>
        public void ClearAllCustomChartData()
        {
            // Go through our custom plots and remove all the series data added to them
            var plots = new List<CustomStackedPlotViewModel>(customPlots ?? new List<CustomStackedPlotViewModel>(0));
            plots.AddRange(customPlotsPost ?? new List<CustomStackedPlotViewModel>(0));
            foreach (var plot in plots)
            {
                plot.PlotViewModel.ClearAllSeriesData();
            }
            DataDepot.Clear();
            PlotterViewModel.channelIndex = 0;
        }

        /// <summary>
        /// Reads from live plots when they exist, otherwise from post plots, and returns
        /// previousLimits unchanged when neither exists. Each row's limit is keyed by its first
        /// channel's guid and taken from its first y-axis, or (0, 0) when it has none; Add throws
        /// if the same guid starts two rows.
        /// </summary>
        public Dictionary<Guid, (double, double)> GetYAxesLimits(Dictionary<Guid, (double, double)> previousLimits)
        {
            List<CustomStackedPlotViewModel> stackedPlots;
            Dictionary<Guid, (double, double)> limits = new Dictionary<Guid, (double, double)>();

            if (customPlots == null)
            {
                if (customPlotsPost == null) // no custom plots available
                    return previousLimits; 
                stackedPlots = customPlotsPost;
            }
            else
            {
                stackedPlots = customPlots;
            }

            if (PlotsControlPanel != null && PlotsControlPanel.IsYAxisAutoScale)
            {
                // The sentinel's (0, 0) value is never read back; SetYAxesLimits only checks that
                // the key is present.
                limits.Add(_autoScaleID, (0, 0));
            }

            foreach (CustomStackedPlotViewModel plot in stackedPlots)
            {
                for (int j = 0; j < plot.PlotViewModel.Plots.Count; ++j)
                {
                    SingleSurfacePlotViewModel plt = plot.PlotViewModel.Plots[j];

                    if (plot.PlotViewModel.Channels[j].Count > 0)
                    {
                        Guid guid = plot.PlotViewModel.Channels[j][0].Guid;
                        List<Plotter.View.Plots.YAxes.SingleSurfacePlotYAxis> yAxes = plt.YAxes;
                        DoubleRange yRange = new DoubleRange(0, 0);
                        if (yAxes.Count > 0)
                        {
                            yRange = yAxes[0].VisibleRange.AsDoubleRange();
                        }

                        limits.Add(guid, (yRange.Min, yRange.Max));
                    }
                    
                }

            }
            return limits;
        }

        /// <summary>
        /// Teardown order: the panel is detached first, while the plots still carry its handlers,
        /// then plots, marker menus, the heatmap window and the bar-chart window go. Closing the
        /// bar-chart window runs BarChartWindowView_Closed, which saves the y ranges but skips the
        /// panel because it is already null.
        /// </summary>
        public void ClearReferences()
        {
            PlotsControlPanel = null;

            foreach (CustomStackedPlotViewModel plot in (customPlots ?? new List<CustomStackedPlotViewModel>(0)))
            {
                ClearPlotViewModelReferences(plot, OnCustomStackedPlotPropertyChanged);
            }

            foreach (CustomStackedPlotViewModel plot in (customPlotsPost ?? new List<CustomStackedPlotViewModel>(0)))
            {
                ClearPlotViewModelReferences(plot, OnCustomStackedPlotPostPropertyChanged);
            }

            _plotMarkerManager.CleanUpMarkerMenuReferences();
            if (IsHeatmapVisible)
            {
                Heatmaps.ToggleWindowVisibility();
            }
            Heatmaps = null;

            if (barChartWindowView != null)
            {
                barChartWindowView.Close();
            }

            // Goes through the BarCharts setter, which replaces the view model's collections
            // before the view model itself is dropped.
            BarCharts = null;
            barChartWindowViewModel = null;
            // The next Update switches live plots back into collecting mode.
            _plotsAreInCollectingMode = false;
            PlotterViewModel.channelIndex = 0;
        }

        /// <summary>
        /// Clears the view and data and detaches this class's handlers and the viewport manager's
        /// events; the handler passed must be the one that was subscribed, live or post.
        /// </summary>
        private void ClearPlotViewModelReferences(CustomStackedPlotViewModel plot, PropertyChangedEventHandler propertyChangedEventHandler)
        {
            plot.ClearView();
            plot.PlotViewModel.ClearAllSeriesData();
            plot.PlotViewModel.PropertyChanged -= propertyChangedEventHandler;
            plot.PlotViewModel.FullScreenEvent -= OnFullScreen;
            plot.PlotViewModel.RequestNewEventMarkerEvent -= OnPlotterRequestNewEventMarker;
            plot.PlotViewModel.RequestNewEventMarkerPairEvent -= OnPlotterRequestNewEventMarkerPair;
            plot.PlotViewModel.ViewportManager.ClearEvents();
            plot.PlotViewModel.ClearReferences();
        }

        /// <summary>
        /// Dispatcher.Invoke runs the clear on the UI thread and blocks until it finishes, so these
        /// two can be called from other threads.
        /// </summary>
        public void ClearEventMarkers()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                _plotMarkerManager.EventMarkerTreeNodes.Clear();
            });
        }

        public void ClearMetricsTable()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                _metricsTableViewModel.ClearColumnReferences();
                _metricsTableViewModel.Columns.Clear();
                _metricsTableViewModel.Rows.Clear();
            });
        }
        #endregion

        /// <summary>
        /// Feeds incoming samples. The first call after start or ClearReferences switches every
        /// live plot to collecting mode, then the depot takes the data and each big number, heatmap
        /// and bar chart updates. Live plots must exist.
        /// </summary>
        public void Update(Dictionary<Guid, List<(double, double)>>[] data)
        {
            if (!_plotsAreInCollectingMode)
            {
                // swap to collecting mode where the oldest data is dumped as new data flows in
                foreach (CustomStackedPlotViewModel plot in (customPlots))
                {
                    plot.PlotViewModel.SetPlotsToCollectingMode();
                }
                _plotsAreInCollectingMode = true;
            }

            DataDepot.Update(data);

            // update any metrics
            foreach (CrossSectionalDataViewModel csvm in (CrossSections ?? new List<CrossSectionalDataViewModel>()))
            {
                csvm.Update();
            }
        }

        /// <summary>
        /// Feeds live plots directly and skips the depot. Each live plot must be a
        /// UniformBaseStackedPlotViewModel, as built by CreateUniformStackedPlot.
        /// </summary>
        public void Update(Dictionary<Guid, List<double>>[] data)
        {
            foreach (CustomStackedPlotViewModel plot in (customPlots))
            {
                (plot.PlotViewModel as UniformBaseStackedPlotViewModel).Update(data);
            }
        }

        public List<UserControl> GetPostPlots()
        {
            List<UserControl> plots = new List<UserControl>();
            foreach (CustomStackedPlotViewModel p in customPlotsPost)
            {
                plots.Add(p.GetView());
            }
            return plots;
        }

        /// <summary>
        /// Applies a stored range to post plots: the ends are put in order, bounded by the window
        /// limit and the data range, then recorded in InitialMinMax. With a 30 s limit, (80, 20)
        /// becomes 20 to 80 and then 35 to 65.
        /// </summary>
        public void UpdateXAxisVisibleRangeFromPlotConfiguration(double min, double max)
        {
            if (customPlotsPost != null)
            {        
                // ensure correct order
                if (min > max)
                {
                    var temp = min;
                    min = max;
                    max = temp;
                }

                var newRange = new DoubleRange(min, max);
                var bounded = GetBoundedRange(newRange, _maxVisibleRangeSeconds);
                UpdateXAxisVisibleRange(bounded, customPlotsPost);
                InitialMinMax = (bounded.Min, bounded.Max);
            }
        }      

        private void OnFullScreen(object sender, FullScreenEvent e)
        {
            OnFullScreenEvent?.Invoke(this, e);
        }

        private void OnPlotterRequestNewEventMarker(object sender, PlotterRequestNewEventMarkerEventArgs e)
        {
            RequestNewEventMarker?.Invoke(this, e);
        }

        private void OnPlotterRequestNewEventMarkerPair(object sender, PlotterRequestNewEventMarkerPairEventArgs e)
        {
            RequestNewEventMarkerPair?.Invoke(this, e);
        }

        /// <summary>
        /// In live mode a range change on one plot is copied unchanged to all live plots.
        /// </summary>
        private void OnCustomStackedPlotPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(BaseStackedPlotViewModel.XAxisVisibleRange))
            {
                BaseStackedPlotViewModel source = sender as BaseStackedPlotViewModel;
                UpdateXAxisVisibleRange(source.XAxisVisibleRange as DoubleRange, customPlots);
            }
        }

        private void OnCustomStackedPlotPostPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Capture x-axis visible range changes in post-plot mode and push changes to all stacked plots to keep them all in sync
            if (e.PropertyName == nameof(BaseStackedPlotViewModel.XAxisVisibleRange))
            {
                // ensure our update is bounded to the max visible window
                BaseStackedPlotViewModel source = sender as BaseStackedPlotViewModel;
                var bounded = GetBoundedRange(source.XAxisVisibleRange as DoubleRange, _maxVisibleRangeSeconds);
                UpdateXAxisVisibleRange(bounded, customPlotsPost);

                // The host gets the bounded range, not the one that was requested.
                PlotConfigurationChanged?.Invoke(
                    this,
                    new PlotterPlotConfigurationChangedEventArgs(PlotterPlotConfigurationChangedEventArgs.Action.XAxisVisibileRangeChanged)
                    {
                        NewRange = (bounded.AsDoubleRange().Min, bounded.AsDoubleRange().Max),
                    }
                );

            }
        }

        private void OnRenderableSeriesVisibilityChanged(object sender, PlotterPlotConfigurationChangedEventArgs e)
        {
            PlotConfigurationChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Sets every plot first, then notifies the range handlers.
        /// </summary>
        private void UpdateXAxisVisibleRange(DoubleRange newXRange, IEnumerable<CustomStackedPlotViewModel> plots)
        {
            foreach (var p in plots)
            {
                p.PlotViewModel.XAxisVisibleRange = newXRange;
            }

            // A NaN end skips the handlers, but the plots have already received the range.
            if (Double.IsNaN(newXRange.Min) || Double.IsNaN(newXRange.Max))
            {
                return;
            }

            foreach (var loader in _visibleRangeChangedHandlers)
            {
                loader.HandleVisibleRangeChanged(newXRange.Min, newXRange.Max);
            }

        }

        /// <summary>
        /// Shrinks a range wider than the limit around its centre, then shifts it inside the data
        /// bounds. For example, with data 0–100 s and a 30 s limit, 40–80 s becomes 45–75 s. The
        /// edge branches keep the width after shrinking: a range of -5 to 15 s becomes 0–20 s.
        /// </summary>
        private DoubleRange GetBoundedRange(DoubleRange range, double maxSizeSeconds)
        {
            // Works on a clone, so the caller's range object is left unchanged.
            DoubleRange bounded = (DoubleRange)range.Clone();

            // Diff greater than expected and therefore no other option but to reduce and keep center of diff
            if (range.Diff > maxSizeSeconds)
            {
                double halfMaxSize = maxSizeSeconds / 2;
                double center = range.Min + (range.Diff / 2);

                bounded.Min = center - halfMaxSize;
                bounded.Max = bounded.Min + maxSizeSeconds;
            }
            
            double boundedWidth = bounded.Diff;
            // Ensure that bounded is at min position
            if (bounded.Min < _visibleRangeMin)
            {
                bounded.Min = _visibleRangeMin;
                // Clamp trims the width when it exceeds the whole data range: with data 0 to 20, a
                // 30 s wide range starting at -5 becomes 0 to 20.
                bounded.Max = Math.Clamp(bounded.Min + boundedWidth, _visibleRangeMin, _visibleRangeMax);
            }
            // Ensure that bounded is at max position
            else if (bounded.Max > _visibleRangeMax)
            {
                bounded.Max = _visibleRangeMax;
                bounded.Min = Math.Clamp(bounded.Max - boundedWidth, _visibleRangeMin, _visibleRangeMax);
            }
            
            return bounded;
        }

        public bool IsHeatmapAvailable => (Heatmaps != null);

        /// <summary>
        /// The setter stores nothing, because visibility is read from the heatmap container;
        /// setting only updates the current-frame indicator, by the same rule as IsBarChartOpen.
        /// </summary>
        public bool IsHeatmapVisible
        {
            get
            {
                return IsHeatmapAvailable && Heatmaps.IsWindowOpen;
            }
            set
            {
                if (value)
                {
                    ShowCurrentFrame = true;
                }
                else
                {
                    if (!IsBigNumberOpen && !IsBarChartOpen)
                        ShowCurrentFrame = false;
                }
            }
        }

        /// <summary>
        /// Needs a control panel, because the value is passed to it immediately.
        /// </summary>
        public bool StartWithAutoScale
        {
            get
            {
                return _startWithAutoScale;
            }
            set
            {
                _startWithAutoScale = value;
                PlotsControlPanel.IsYAxisAutoScale = value;
            }
        }

        public bool ShouldOpenHeatmap
        {
            get { return _shouldOpenHeatmap; }
            set
            {
                _shouldOpenHeatmap = value;
                RaisePropertyChanged("ShouldOpenHeatmap");
                SetProperty(ref _shouldOpenHeatmap, value, "ShouldOpenHeatmap");
            }
            
        }

        public double CenterOfVisibleRange
        {
            get
            {
                return GetCenterOfVisibleRange();
            }
        }

        /// <summary>
        /// Null when the list for the current mode has not been created yet.
        /// </summary>
        public List<CustomStackedPlotViewModel> CurrentStackedPlots
        {
            get
            {
                return PlotMode == PlotMode.Post ? customPlotsPost : customPlots;
            }
        }

        /// <summary>
        /// Midpoint of the first plot's range plus percentOffset times its width: a range of 10 to
        /// 30 s gives 20 s, and an offset of 0.25 adds 5 s.
        /// </summary>
        private double GetCenterOfVisibleRange(double percentOffset = 0)
        {
            var range = CurrentStackedPlots[0].PlotViewModel.XAxisVisibleRange;
            double totalDiff = (double)range.Diff;
            return ((double)range.Max + (double)range.Min) / 2 + (percentOffset * totalDiff);
        }

        /// <summary>
        /// Without a window view model the getter returns a new empty collection each time, so
        /// items added to it are lost and the setter is ignored.
        /// </summary>
        public ObservableCollection<BarChartCollectionViewModel> BarCharts
        {
            get
            {
                if (barChartWindowViewModel == null)
                    return new ObservableCollection<BarChartCollectionViewModel>();
                return barChartWindowViewModel.Collections;
            }
            set 
            {
                if (barChartWindowViewModel == null)
                    return;
                barChartWindowViewModel.Collections = value;
            }
        }

        /// <summary>
        /// Rebuilt on each read from big numbers, heatmaps and bar charts; these are the views that
        /// Update and SetCrossSectionValuesByTime refresh.
        /// </summary>
        private List<CrossSectionalDataViewModel> CrossSections
        {
            get
            {
                List<CrossSectionalDataViewModel> newList = new List<CrossSectionalDataViewModel>();
                if (bigNumberPlots != null && bigNumberPlots.Count > 0)
                {
                    foreach (var plt in bigNumberPlots)
                    {
                        newList.Add(plt);
                    }
                }
                if (Heatmaps != null)
                {
                    foreach (var plt in Heatmaps.PlotViewModels)
                    {
                        newList.Add(plt);
                    }
                }
                if (BarCharts != null)
                {
                    foreach (var plt in BarCharts)
                    {
                        newList.Add(plt);
                    }
                }
                return newList;
            }
        }
        
        /// <summary>
        /// Sets every cross-sectional view to its values at time, as both SetCurrentFrameIndicator
        /// and OnDragCurrentXFrame do once the frame moves.
        /// </summary>
        private void SetCrossSectionValuesByTime(double time)
        {
            foreach (var plot in CrossSections)
            {
                plot.SetValuesByTime(time);
            }
        }
    }
}
