/*
 * Backs the plot control panel with bindable state and commands that fan out to a list of stacked
 * plots supplied by a subclass through GetStackedPlots. Setting a property such as pan/zoom mode,
 * Y auto-scale, Y axis linking or the X window size pushes the value into every stacked plot's
 * view model. Toggle commands for the number view, bar chart and color map call the shared
 * PlotterViewModel and then copy its resulting state into button text and flags. Pan and zoom are
 * kept mutually exclusive, as are Y auto-scale and Y axis linking. The constructor builds the Y
 * axis dropdown and its own view with itself as DataContext, and RemoveReferences detaches it from
 * the plotter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SciChart.Charting.Model.ChartSeries;
using System.Windows.Data;
using System.Windows.Input;
using Plotter.ViewModel.Utility;
using Plotter.ViewModel.DropdownMenu;
using Evrelix.Plotter.Interface;
using Evrelix.Plotter.ViewModel.Controls;
using Plotter.ViewModel.Plots;
using SciChart.Data.Model;
using Plotter.View;
using Plotter.Events;
using Evrelix.Plotter.Utility.Data;
using Evrelix.Plotter.Models;
using Microsoft.Extensions.Logging;
using SciChart.Charting.Visuals.Axes;
using Plotter.View.Plots.YAxes;
using Plotter.View.Plots.XAxes;
using System.Linq.Expressions;

namespace Plotter.ViewModel.PlotControls
{
	abstract class CustomPlotsControlPanelViewModel : PropertyChangedBase
	{
		/// <summary>
		/// Raised once, after every stacked plot has reset its plot sizes and rebuilt its row
		/// layout.
		/// </summary>
		public event EventHandler ResetPlotSizesEventHandler;
		/// <summary>
		/// Raised with AutoScaleChanged each time the auto-scale flag is pushed to the plots, even
		/// when the value did not change.
		/// </summary>
		public event EventHandler<PlotterPlotConfigurationChangedEventArgs> PlotConfigurationChanged;

		/// <summary>
		/// Shared plotter state. RemoveReferences sets it to null, and commands that reach the
		/// plotter cannot be used after that.
		/// </summary>
		protected PlotterViewModel _plotterViewModel;

		private readonly DelegateCommand _resetViewCommand;
		private readonly DelegateCommand _undoCommand;
		private readonly DelegateCommand _setColorMapVisibilityCommand;
		private readonly DelegateCommand _setBigNumberVisibilityCommand;
		private readonly DelegateCommand _setEventMarkersVisibilityCommand;
		private readonly DelegateCommand _zeroMoticonCommand;
		private readonly DelegateCommand _resetPlotSizesCommand;
		private readonly DelegateCommand _generateThresholdMarkersCommand;
		private readonly DelegateCommand _barChartVisibilityCommand;

		/// <summary>
		/// Kept as a field so IsYAxisScaleLock can make it refresh its checkmark when the lock is
		/// changed from code.
		/// </summary>
		private readonly CheckableDropdownMenuItemViewModel _linkAxesMenuItem;

		private string _resetViewButtonText;
		private string _bigNumberButtonText;
		private string _setColorMapVisibilityText;
		private string _barChartVisibilityText;
		private bool _canResetView;

		private bool _isPanSelected;
		private bool _isZoomSelected;
		private bool _isPanZoomDropdownVisible;

		private bool _isScaleLockSelected;
		private bool _isXAxisControlsVisible;
		private bool _isYAxisAutoScale;

		private bool _markerMetricsPaneOpen;
		private bool _eventMarkersEnabled;
		private bool _markerMetricsPaneEnabled;

		private bool _isColorMapAvailable;
		private bool _bigNumberVisibilty;
		private bool _moticonEnabled;
		/// <summary>
		/// X window size last applied to the plots. It starts at 10 but is written directly, so
		/// that first value is not pushed to the plots.
		/// </summary>
		private double _currentXZoom;
		private bool _isLiveTrace;
		private bool _isLivePlot;
		private bool _isXBounds;

		private bool _isBigNumberClosed;
		private bool _isHeatmapOpen;
		private bool _isBarChartOpen;
		private bool _isBarChartAvailable;

		public CustomPlotsControlPanelViewModel(PlotterViewModel plotterViewModel, string resetViewText, bool IsXAxisControlsVisible)
		{
			_plotterViewModel = plotterViewModel;
			BigNumberEnabled = _plotterViewModel.BigNumberEnabled;
			IsBarChartAvailable = _plotterViewModel.BarChartEnabled;
			// The bar chart starts open exactly when the plotter reports it as enabled.
			IsBarChartOpen = IsBarChartAvailable;
			_isXAxisControlsVisible = IsXAxisControlsVisible;
			_resetViewButtonText = resetViewText;
			_bigNumberButtonText = BIG_NUMBER_CLOSE_TEXT;
			_canResetView = false;
			_isPanSelected = true;
			_isZoomSelected = false;
			_isPanZoomDropdownVisible = false;
			_isScaleLockSelected = false;
			_isYAxisAutoScale = false;
			_markerMetricsPaneOpen = false;
			_markerMetricsPaneEnabled = true;
			_eventMarkersEnabled = false;
			_isLiveTrace = false;
			_isLivePlot = true;
			_isXBounds = false;
			_isBigNumberClosed = false;
			_currentXZoom = 10;
			IsColorMapAvailable = _plotterViewModel.IsHeatmapAvailable;
			// A visible heatmap starts the button on the close text, and a hidden one on the open
			// text.
			_setColorMapVisibilityText = _plotterViewModel.IsHeatmapVisible == true ? CLOSE_COLORMAP_TEXT : OPEN_COLORMAP_TEXT;
			_isHeatmapOpen = !_plotterViewModel.IsHeatmapVisible;

			// Reset view can only execute while CanResetView is true. The flag starts false, so
			// the button stays disabled until a subclass enables it.
			_resetViewCommand = new DelegateCommand(OnResetView, _ => CanResetView);
			_undoCommand = new DelegateCommand(OnUndoCommand);
			_setColorMapVisibilityCommand = new DelegateCommand(OnSetColorMapVisibility);
			_setBigNumberVisibilityCommand = new DelegateCommand(OnSetBigNumberVisibility);
			_setEventMarkersVisibilityCommand = new DelegateCommand(OnSetEventMarkersVisibility);
			_zeroMoticonCommand = new DelegateCommand(ZeroMoticon);
			_resetPlotSizesCommand = new DelegateCommand(OnResetPlotSizes);
			_generateThresholdMarkersCommand = new DelegateCommand(OnGenerateThresholdMarkers);
			_barChartVisibilityCommand = new DelegateCommand(OnSetBarChartVisibility);


		
			// The two mode flags follow the reset button text by exact string comparison. Any
			// other text leaves both flags false, as they were set above.
			if (ResetViewButtonText == "XBounds")
            {
				_isXBounds = true;
				_isLiveTrace = false;
			}
			else if (ResetViewButtonText == "LiveTrace")
            {
				_isXBounds = false;
				_isLiveTrace = true;
            }

			// The link-axes checkbox reads and writes IsYAxisScaleLock through these two lambdas,
			// and the menu stays open after a click.
			_linkAxesMenuItem = new CheckableDropdownMenuItemViewModel(Evrelix.Plotter.Properties.Resources.LinkAxes, Evrelix.Plotter.Properties.Resources.YAxesWithTheSameChannelTypeEGEMGBecomeLinkedForPanningAndZooming, () => { return IsYAxisScaleLock; }, (val) => IsYAxisScaleLock = val)
			{
				StaysOpenOnClick = true
			};

			// The first two entries change the Y range once; the third toggles axis linking.
			var yAxisMenuItems = new ObservableCollection<DropdownMenuItemViewModelBase>
			{						
				new DropdownMenuItemViewModel(Evrelix.Plotter.Properties.Resources.GoToBounds, Evrelix.Plotter.Properties.Resources.SetTheYAxisRangeToTheMaxRange, new DelegateCommand (this.OnYAxisBounds)),
				new DropdownMenuItemViewModel(Evrelix.Plotter.Properties.Resources.ZoomToData, Evrelix.Plotter.Properties.Resources.SetTheYAxisRangeToTheYRangeOfTheCurrentlyVisibleData, new DelegateCommand(this.OnQuickAutoScale)),
				_linkAxesMenuItem
			};
			YAxisMenu = new DropdownMenuViewModel(Y_AXIS_HEADER_TEXT, yAxisMenuItems);

			View = new CustomPlotsControlPanel()
			{
				DataContext = this
			};

			// Number view starts reporting "close" with IsBigNumberClosed false, matching the state
			// SetBigNumberButtonText gives when the plotter says the number view is open.
			_bigNumberButtonText = BIG_NUMBER_CLOSE_TEXT;
			_isBigNumberClosed = false;
		}

		private static string Y_AXIS_HEADER_TEXT => Evrelix.Plotter.Properties.Resources.YAxis;
		private static string BIG_NUMBER_OPEN_TEXT => Evrelix.Plotter.Properties.Resources.OpenNumberView;
		private static string BIG_NUMBER_CLOSE_TEXT => Evrelix.Plotter.Properties.Resources.CloseNumberView;
		private static string BAR_CHART_OPEN_TEXT => Evrelix.Plotter.Properties.Resources.OpenBarChart;
		private static string BAR_CHART_CLOSE_TEXT => Evrelix.Plotter.Properties.Resources.CloseBarChart;
		public static string CLOSE_COLORMAP_TEXT => Evrelix.Plotter.Properties.Resources.CloseColorMap;
		public static string OPEN_COLORMAP_TEXT => Evrelix.Plotter.Properties.Resources.OpenColorMap;

		public bool CanResetView 
		{ 
			get => _canResetView;
			set
			{
				_canResetView = value;
				// Raising CanExecuteChanged makes the reset button re-query the predicate given at
				// construction, so it is enabled or disabled at once.
				_resetViewCommand?.InvokeCanExecuteChanged();
			}
		}

		public CustomPlotsControlPanel View { get; }

		public bool IsBarChartOpen
		{
			get => _isBarChartOpen;
			set => SetProperty(ref _isBarChartOpen, value);
		}

		public bool IsBarChartAvailable
		{
			get => _isBarChartAvailable;
			set => SetProperty(ref _isBarChartAvailable, value);
		}

		public string BarChartVisibilityText
		{
			get => _barChartVisibilityText;
			set => SetProperty(ref _barChartVisibilityText, value);
		}
		
		public bool BigNumberEnabled
		{
			get => _bigNumberVisibilty;
			set => SetProperty(ref _bigNumberVisibilty, value);
		}

		public bool EventMarkersEnabled
		{
			get => _eventMarkersEnabled;
			set => SetProperty(ref _eventMarkersEnabled, value);
		}

		public bool MoticonEnabled
		{
			get => _moticonEnabled;
			set => SetProperty(ref _moticonEnabled, value);
		}

		public bool MarkerMetricsPaneOpen
		{
			get => _markerMetricsPaneOpen;
			set => SetProperty(ref _markerMetricsPaneOpen, value);
		}

		public bool MarkerMetricsPaneEnabled
		{
			get => _markerMetricsPaneEnabled;
			set => SetProperty(ref _markerMetricsPaneEnabled, value);
		}

		public bool IsXBounds
		{
			get => _isXBounds;
			set => SetProperty(ref _isXBounds, value);
		}

		public bool IsLiveTrace
		{
			get => _isLiveTrace;
			set => SetProperty(ref _isLiveTrace, value);
		}

		public bool IsLivePlot
		{
			get => _isLivePlot;
			set => SetProperty(ref _isLivePlot, value);
		}

		public double CurrentScrollingXZoomValue 
		{
			get => _currentXZoom;
			set 
			{
				SetProperty(ref _currentXZoom, value == 0 ? 0.05 : value); //if we set value to 0, it'll cause a divide by 0 error
				// Every set pushes the (possibly adjusted) value to all stacked plots, even when
				// it is unchanged.
				UpdateCurrentXZoomSize();
			}
		}

		public bool IsPanSelected
		{
			get => _isPanSelected;
			set
			{
				SetProperty(ref _isPanSelected, value);
				// Setting true clears IsZoomSelected through its setter. That setter updates the
				// plots once on its own, and it cannot recurse back here because it receives
				// false. Setting false leaves zoom untouched, so both modes can be off at once.
				// Both names are announced afterwards so the paired buttons refresh.
				if (value == true) 
				{ 
					IsZoomSelected = false; //ensure that we get radio button functionality
				}
				UpdatePanSelection();

				OnPropertyChanged(nameof(IsZoomSelected));
				OnPropertyChanged(nameof(IsPanSelected));
			}
		}
		public bool IsZoomSelected
		{
			get => _isZoomSelected;
			set
			{
				SetProperty(ref _isZoomSelected, value);
				// This mirrors IsPanSelected: true turns pan off, and in that case the plots are
				// updated twice, once from the nested setter.
				if (value == true)
				{ 
					IsPanSelected = false; //ensure that we get radio button functionality
				}
				UpdatePanSelection();
				OnPropertyChanged(nameof(IsZoomSelected));
				OnPropertyChanged(nameof(IsPanSelected));
			}
		}

		public bool IsPanZoomDropdownVisible
		{
			get => _isPanZoomDropdownVisible;
			set
			{
				SetProperty(ref _isPanZoomDropdownVisible, value);
				OnPropertyChanged(nameof(IsPanZoomDropdownVisible));
			}
		}

		public bool IsXAxisControlsVisible
		{
			get => _isXAxisControlsVisible;
			protected set => SetProperty(ref _isXAxisControlsVisible, value);
		}

		/// <summary>
		/// Computed from the stored field; it is not stored itself.
		/// </summary>
		public bool IsControlsExpanded => !_isXAxisControlsVisible;

		public bool IsYAxisAutoScale
		{
			get => _isYAxisAutoScale;
			set
			{
				SetProperty(ref _isYAxisAutoScale, value);
				// Turning auto-scale on while the axes are linked first unlinks them through
				// IsYAxisScaleLock, which clears the shared bindings. Only after that is
				// auto-scale applied to the plots and announced.
				if (_isYAxisAutoScale == true && IsYAxisScaleLock == true) //ensure that y axes cant be autoscaling and set to the same scale
				{
					IsYAxisScaleLock = false;
				}
				UpdateYAutoScale();
			}
		}
		public bool IsYAxisScaleLock
        {
			get => _isScaleLockSelected;
			set
            {
				// The menu item is refreshed only on a real change, so its checkmark follows
				// changes made from code.
				if (SetProperty(ref _isScaleLockSelected, value))
				{
					_linkAxesMenuItem.RefreshData();
				}
                // Linking while auto-scale is on switches auto-scale off first, which also raises
                // AutoScaleChanged with false.
                if (_isScaleLockSelected == true && IsYAxisAutoScale == true) //ensure that y axes cant be autoscaling and set to the same scale
                {
					IsYAxisAutoScale = false;
				}
					// The axis bindings are rebuilt or cleared on every set, not only when the
					// value changes.
					LinkYAxisCustomRange(); 
            }
        }

		public string ResetViewButtonText
		{
			get => _resetViewButtonText;
			private set => SetProperty(ref _resetViewButtonText, value);
		}

		public string BigNumberButtonText
		{
			get => _bigNumberButtonText;
			set => SetProperty(ref _bigNumberButtonText, value);
		}

		public bool IsBigNumberClosed
		{
			get => _isBigNumberClosed;
			set => SetProperty(ref _isBigNumberClosed, value);
		}

		public string SetColorMapVisibilityText
		{
			get => _setColorMapVisibilityText;
			set => SetProperty(ref _setColorMapVisibilityText, value);
		}

		public bool IsHeatmapOpen 
		{
			get => _isHeatmapOpen;
			set => SetProperty(ref _isHeatmapOpen, value);
		}

		public bool IsColorMapAvailable
		{
			get => _isColorMapAvailable;
			set => SetProperty(ref _isColorMapAvailable, value);
		}

		public IPlotterActionKeyBinding AddEventMarkerKeyBinding {
			get {
				// Returns null when no key configuration instance exists; the two bindings below
				// behave the same way.
				return KeyConfiguration.Instance?.PlaceEventMarker();
			}
		}

		public IPlotterActionKeyBinding AddEventMarkerPairBinding
		{
            get
            {
				return KeyConfiguration.Instance?.PlaceEventMarkerPair();
            }
        }

		public IPlotterActionKeyBinding GoToLiveBinding
		{
            get
            {
				return KeyConfiguration.Instance?.GoToLiveTrace();
            }
        }

		public DropdownMenuViewModel SettingsMenu { get; }
		public DropdownMenuViewModel YAxisMenu { get; }

		private DelegateCommand onYAxisBounds;
		/// <summary>
		/// Created on first read and then reused. It runs the same handler as the first Y axis menu
		/// entry.
		/// </summary>
		public ICommand YAxisBounds => onYAxisBounds ?? (onYAxisBounds = new DelegateCommand(OnYAxisBounds));

		public ICommand ResetViewCommand => _resetViewCommand;
		public ICommand UndoCommand => _undoCommand;

		public ICommand BigNumberVisibilityCommand => _setBigNumberVisibilityCommand;
		public ICommand EventMarkersVisibilityCommand => _setEventMarkersVisibilityCommand;
		public ICommand ZeroMoticonCommand => _zeroMoticonCommand;
		public ICommand SetColorMapVisibilityCommand => _setColorMapVisibilityCommand;
		public ICommand ResetPlotSizesCommand => _resetPlotSizesCommand;
		public ICommand GenerateThresholdMarkersCommand => _generateThresholdMarkersCommand;
		public ICommand BarChartVisibilityCommand => _barChartVisibilityCommand;
		/// <summary>
		/// Each read returns a new command object.
		/// </summary>
		public ICommand PanZoomDropdownCommand => new DelegateCommand(TogglePanZoomDropdown);

		public ICommand ClosePopupCommand => new DelegateCommand(ClosePopup);

		private void TogglePanZoomDropdown(object commandParameter)
		{
			// Only re-announces IsPanZoomDropdownVisible; the value itself is not changed.
			OnPropertyChanged(nameof(IsPanZoomDropdownVisible));
		}

		private void ClosePopup(object commandParameter)
		{
			IsPanZoomDropdownVisible = false;
			OnPropertyChanged(nameof(IsPanZoomDropdownVisible));
		}

		internal void RemoveReferences()
		{
			_plotterViewModel = null;
			// After this call, commands that use the plotter throw NullReferenceException.
			YAxisMenu.ClearReferences();
		}

		/// <summary>
		/// IsBigNumberClosed is the inverse of the plotter's open state: it is true when the button should
		/// offer to open.
		/// </summary>
		public void SetBigNumberButtonText()
		{
			if (_plotterViewModel.IsBigNumberOpen)
			{
                BigNumberButtonText = BIG_NUMBER_CLOSE_TEXT;
				IsBigNumberClosed = false;
			}
			else
			{
                BigNumberButtonText = BIG_NUMBER_OPEN_TEXT;
				IsBigNumberClosed = true;
			}
        }

		public void SetColorMapButtonText(bool isOpen)
        {
			// IsHeatmapOpen is set equal to isOpen, and the text offers the opposite action:
			// isOpen true shows the close text.
			IsHeatmapOpen = isOpen;
			if (isOpen)
            {
				SetColorMapVisibilityText = CLOSE_COLORMAP_TEXT;
            }
			else
            {
				SetColorMapVisibilityText = OPEN_COLORMAP_TEXT;
			}
        }

		public void SetBarChartOpenClose(bool isOpen)
        {
			// Same pattern as the color map: the flag follows isOpen, and the text offers the
			// opposite action.
			IsBarChartOpen = isOpen;
			if (isOpen)
			{
				BarChartVisibilityText = BAR_CHART_CLOSE_TEXT;
			}
			else
			{
				BarChartVisibilityText = BAR_CHART_OPEN_TEXT;
			}
		}

		/// <summary>
		/// For each channel type key in the plotter's shared bindings, this walks every Y axis of
		/// every stacked plot. When locked, an axis gets its VisibleRange bound to that key's
		/// shared binding if three conditions hold: the key is not ANALOG, the axis is not the
		/// binding's source, and the axis name contains the key. Matching axes then pan and zoom
		/// together. When unlocked, every axis is unbound, and this repeats once per key.
		/// </summary>
		private void LinkYAxisCustomRange()
		{
			foreach(var channelType in _plotterViewModel.channelTypeBindings.Keys)
            {
				foreach (var stackedPlot in GetStackedPlots())
				{
					foreach (var plotYAxis in stackedPlot.PlotViewModel.YAxes)
					{
						if (IsYAxisScaleLock)
						{
							if (channelType.Equals("ANALOG") != true && _plotterViewModel.channelTypeBindings[channelType].Source != plotYAxis && plotYAxis.Name.Contains(channelType))
							{
								BindingOperations.SetBinding(plotYAxis, AxisCore.VisibleRangeProperty, _plotterViewModel.channelTypeBindings[channelType]);
							}
						}
						else
						{
							// Clearing a WPF binding drops the bound value. The current range is
							// therefore read first and written back as a local value, so the axis
							// keeps the view it had while linked. The cast requires a DoubleRange
							// visible range.
							DoubleRange currRange = (DoubleRange)plotYAxis.VisibleRange;
							BindingOperations.ClearBinding(plotYAxis, AxisCore.VisibleRangeProperty);
							plotYAxis.VisibleRange = new DoubleRange(currRange.Min, currRange.Max);
						}
					}
				}
			}
		}

		private void UpdateCurrentXZoomSize()
		{
			foreach (var stackedPlot in GetStackedPlots())
			{
				// Only windows from 0.05 to 30 are applied. A value such as 45 is stored and
				// shown, but the plots keep their previous window size.
				if (CurrentScrollingXZoomValue <= 30 && CurrentScrollingXZoomValue >= 0.05)
				{
					stackedPlot.PlotViewModel.ViewportManager.SetWindowSize(CurrentScrollingXZoomValue);
				}
			}
		}

		private void UpdatePanSelection()
		{
			foreach (CustomStackedPlotViewModel stackedPlot in GetStackedPlots())
			{
				// Both flags are passed to each plot, because both can be false at the same time.
				stackedPlot.PlotViewModel.UpdatePanSelection(IsPanSelected, IsZoomSelected);
			}
		}

		private void UpdateYAutoScale()
		{
			// The flag is applied to every stacked plot first, then listeners are told the new
			// value.
			foreach (CustomStackedPlotViewModel stackedPlot in GetStackedPlots())
			{
				stackedPlot.PlotViewModel.UpdateYAutoScale(IsYAxisAutoScale);
			}

			PlotConfigurationChanged?.Invoke(this, new PlotterPlotConfigurationChangedEventArgs(PlotterPlotConfigurationChangedEventArgs.Action.AutoScaleChanged)
			{
				ChangedAutoScale = IsYAxisAutoScale
			});
		}

		private void OnResetPlotSizes(object commandParameter)
		{
			foreach (CustomStackedPlotViewModel stackedPlot in GetStackedPlots())
			{
				// Each single plot is reset before its stacked plot rebuilds row definitions, so
				// the rows are rebuilt from the reset sizes.
				foreach (SingleSurfacePlotViewModel plot in stackedPlot.PlotViewModel.Plots)
				{
					plot.OnResetPlotSizes();
				}
				stackedPlot.PlotViewModel.SetRowDefinitions();
			}
			ResetPlotSizesEventHandler.Invoke(this, new EventArgs());
		}

		private void OnGenerateThresholdMarkers(object commandParameter)
		{
			_plotterViewModel.OpenThresholdMarkerOverlay();
		}

		private void OnSetBigNumberVisibility(object commandParameter)
        {
			// The plotter decides the new state, and the button text is then read back from
			// IsBigNumberOpen instead of being assumed.
			_plotterViewModel.OpenBigNumber();
			SetBigNumberButtonText();
		}

		private void OnSetBarChartVisibility(object commandParameter)
		{
			// Toggles on the plotter, then copies its resulting open state into the flag and text.
			_plotterViewModel.OpenCloseBarChart();
			SetBarChartOpenClose(_plotterViewModel.IsBarChartOpen);
		}

		private void OnSetColorMapVisibility(object commandParameter)
        {
			_plotterViewModel.ToggleColorMapVisibility();
			SetColorMapButtonText(_plotterViewModel.IsHeatmapVisible);
        }

		private void OnSetEventMarkersVisibility(object commandParameter)
		{
			_plotterViewModel.OpenEventMarkers();
		}

		private void ZeroMoticon(object commandParameter)
		{
			_plotterViewModel.FireZeroMoticonEvent();
		}

		public void OnWindowIntervalChanged(object sender, EventArgs e)
		{
			// Reads the window size of the first stacked plot, so at least one must exist.
			// Assigning it through CurrentScrollingXZoomValue pushes it to every stacked plot, so
			// the others follow the first. A size of 0 would become 0.05.
			var winSize = GetStackedPlots()[0].PlotViewModel.ViewportManager.WindowSize;
			CurrentScrollingXZoomValue = winSize;
		}

		private void OnQuickAutoScale(object commandParameter)
        {
			// Continuous auto-scale is turned off first, which also raises AutoScaleChanged. Then
			// each plot applies a one-time Y fit.
			if(IsYAxisAutoScale)
            {
				IsYAxisAutoScale = false;
			}
			foreach (CustomStackedPlotViewModel stackedPlot in GetStackedPlots())
			{
				stackedPlot.PlotViewModel.QuickYAutoScale();
			}
		}

		private void OnYAxisBounds(object commandParameter)
        {
			// Same order as quick auto-scale: auto-scale is turned off first, then each plot goes
			// to its Y bounds.
			if (IsYAxisAutoScale)
			{
				IsYAxisAutoScale = false;
			}
			foreach (CustomStackedPlotViewModel stackedPlot in GetStackedPlots())
			{
				stackedPlot.PlotViewModel.GoToYBounds();
			}
		}

		/// <summary>
		/// Subclasses supply the collection-mode reaction and the reset, undo and redo behavior.
		/// </summary>
		public abstract void OnCollectionModeChanged(object sender, EventArgs e);

		public abstract void OnResetView(object commandParameter);

		public abstract void OnUndoCommand(object commandParameter);
		public abstract void OnRedoCommand(object commandParameter);

		/// <summary>
		/// The list that every fan-out loop in this class iterates.
		/// </summary>
		protected abstract List<CustomStackedPlotViewModel> GetStackedPlots();
	}
}
