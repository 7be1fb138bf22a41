/*
 * Backs the collapsible plot control overlay, exposing commands for expand, full screen and
 * marker-name toggling. Each handler raises its public event and flips a private state flag.
 * Expand and full screen raise first and flip after, while the marker-name and bar-threshold
 * toggles flip first, so their handlers read the new value. Flipping the expand or full-screen
 * state swaps the matching tooltip between the reset text and its default text. Entering or
 * leaving full screen also sets the expand state to match.
 */
using IxdaVik.Commands;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Events;
using System;
using System.Windows;
using System.Windows.Input;

namespace Plotter.ViewModel.Annotations
{
    public class PlotControlsAnnotationViewModel : CollapsiblePlotAnnotationViewModel
    {
        #region Private Fields
        private DelegateCommand _expandPlotCommand;

        private DelegateCommand _fullScreenCommand;

        private DelegateCommand _toggleMarkerNamesVisibilityCommand;

        private DelegateCommand _barThresholdHandler;
        // If the plot should be expandable or not.  Defaults to false
        // Set by PlotViewModel to true if there is TrignoChannel's selected
        private bool _canExpand;

        private bool _isFullScreen;

        private bool _isPlotExpanded;

        private bool _markerNamesVisibility;

        private bool _isBarThresholdEnabled;

        // stores the string to display in the tooltip.
        private static string RESET_TOOLTIP_TEXT => Evrelix.Plotter.Properties.Resources.Reset;

        /// <summary>
        /// Like the reset text, these read the resource again on every access instead of caching
        /// it.
        /// </summary>
        private static string EXPAND_TOOLTIP_TEXT => Evrelix.Plotter.Properties.Resources.Expand;

        private static string FULLSCREEN_TOOLTIP_TEXT => Evrelix.Plotter.Properties.Resources.FullScreen;

        private string _expandToolTip;

        private string _fullScreenToolTip;

        #endregion

        #region Events
        // Event that is raised when the ExpandPlotCommand is called
        public event EventHandler ExpandEventHandler;

        // Event that is raised when the FullScreenCommand is called
        public event EventHandler FullScreenEventHandler;

        public event EventHandler ToggleMarkerNamesVisibilityEventHandler;

        public event EventHandler? BarThresholdHandler;
        #endregion
        #region Constructors
        public PlotControlsAnnotationViewModel() : base()
        {
            // position ourselves relative to the plot area
            this.CoordinateMode = AnnotationCoordinateMode.Relative;
            // Need to position the marker relative to the bottom and RIGHT edge of the plot
            this.HorizontalAnchorPoint = HorizontalAnchorPoint.Right;
            this.VerticalAnchorPoint = VerticalAnchorPoint.Bottom;
            this.X1 = 1;
            this.Y1 = 1;


            // The expand command's CanExecute is CanExpandPlot, so expand is unavailable until
            // _canExpand becomes true; its default is false.
            _expandPlotCommand = new DelegateCommand(new Action<object>(this.OnExpandPlot), new Func<object, bool>(this.CanExpandPlot));
            _fullScreenCommand = new DelegateCommand(new Action<object>(this.OnFullScreen));
            _toggleMarkerNamesVisibilityCommand = new DelegateCommand(new Action<object>(this.OnToggleMarkerNamesVisibility));
            _barThresholdHandler = new DelegateCommand(new Action<object>(this.OnBarThresholdEnabled));

            // The overlay starts collapsed, with marker names shown, not expanded, not full screen
            // and bar threshold off.
            this.IsExpanded = Visibility.Collapsed;
            _isFullScreen = false;
            _isPlotExpanded = false;
            _markerNamesVisibility = true;
            _isBarThresholdEnabled = false;

            // Assigned through the properties so PropertyChanged gives bound tooltips their
            // initial texts.
            ExpandToolTip = EXPAND_TOOLTIP_TEXT;
            FullScreenToolTip = FULLSCREEN_TOOLTIP_TEXT;
        }
        #endregion

        #region Public Properties

        public bool IsExpandEnabled
        {
            get => _canExpand;
            set
            {
                _canExpand = value;
                // CanExpandPlot reads this same field when the expand command checks CanExecute.
                OnPropertyChanged(nameof(IsExpandEnabled));
            }
        }

        public bool MarkerNamesVisibility
        {
            get => _markerNamesVisibility;
            set
            {
                _markerNamesVisibility = value;
                OnPropertyChanged(nameof(MarkerNamesVisibility));
            }
        }

        public bool IsBarThresholdEnabled
        {
            get => _isBarThresholdEnabled;
            set
            {
                _isBarThresholdEnabled = value;
                OnPropertyChanged(nameof(IsBarThresholdEnabled));
            }
        }
        public string ExpandToolTip
        {
            get => _expandToolTip;
            set
            {
                _expandToolTip = value;
                OnPropertyChanged(nameof(ExpandToolTip));
            }
        }

        public string FullScreenToolTip
        {
            get => _fullScreenToolTip;
            set
            {
                _fullScreenToolTip = value;
                OnPropertyChanged(nameof(FullScreenToolTip));
            }

        }

        #endregion

        #region Public Commands

        public ICommand ExpandPlotCommand
        {
            get => _expandPlotCommand;
        }

        public ICommand FullScreenCommand
        {
            get => _fullScreenCommand;
        }

        public ICommand ToggleMarkerNamesCommand
        {
            get => _toggleMarkerNamesVisibilityCommand;
        }

        #endregion

        #region Private Properties

        private bool IsFullScreen
        {
            get => _isFullScreen;
            set
            {
                _isFullScreen = value;
                // Example: from normal view, OnFullScreen sets this to true, so the full-screen
                // tooltip becomes the reset text and IsPlotExpanded becomes true, which also
                // switches the expand tooltip to the reset text.
                if (_isFullScreen)
                {
                    FullScreenToolTip = RESET_TOOLTIP_TEXT;
                    IsPlotExpanded = true;
                }
                else
                {
                    FullScreenToolTip = FULLSCREEN_TOOLTIP_TEXT;
                    IsPlotExpanded = false;
                }
            }
        }

        private bool IsPlotExpanded
        {
            get => _isPlotExpanded;
            set
            {
                _isPlotExpanded = value;
                // Beyond tracking the toggle, this class itself changes only the tooltip here;
                // ExpandEventHandler is its only outward signal.
                if (_isPlotExpanded)
                {
                    ExpandToolTip = RESET_TOOLTIP_TEXT;
                }
                else
                {
                    ExpandToolTip = EXPAND_TOOLTIP_TEXT;
                }
            }
        }

        #endregion

        #region Command Methods

        public void OnExpandPlot(object commandParameter)
        {
            // The event carries no state; the flag flips after it and chooses the tooltip for the
            // next click.
            ExpandEventHandler?.Invoke(this, new EventArgs());
            // From not expanded: the event fires, then the flag becomes true and the tooltip
            // switches to the reset text; the next click reverses both.
            IsPlotExpanded = !IsPlotExpanded;
        }

        public bool CanExpandPlot(object commandParameter)
        {
            return _canExpand;
        }

        public void OnFullScreen(object commandParameter)
        {
            FullScreenEventHandler?.Invoke(this, new EventArgs());
            // Through the IsFullScreen setter this also forces IsPlotExpanded to match, so leaving
            // full screen clears the expanded state even if expand was used while in full screen.
            IsFullScreen = !IsFullScreen;
        }

        /// <summary>
        /// Handler form of the IsExpandEnabled setter that copies the event's CanExpand value.
        /// </summary>
        public void CanExpandChanged(object sender, Events.CanExpandChangedEvent args)
        {
            IsExpandEnabled = args.CanExpand;
        }

        public void OnToggleMarkerNamesVisibility(object commandParameter)
        {
            // Flipped before the event is raised, so subscribers reading MarkerNamesVisibility get
            // the new value; it starts true, so the first call hides the names.
            MarkerNamesVisibility = !MarkerNamesVisibility;

            ToggleMarkerNamesVisibilityEventHandler?.Invoke(this, new EventArgs());
        }

        public void OnBarThresholdEnabled(object commandParameter)
        {
            // Same order as the marker-name toggle: IsBarThresholdEnabled already holds the new
            // value when BarThresholdHandler runs; it starts false.
            IsBarThresholdEnabled = !IsBarThresholdEnabled;

            BarThresholdHandler?.Invoke(this, new EventArgs());
        }

        #endregion
    }
}
