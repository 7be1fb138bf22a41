/*
 * Backs the event markers pane. It exposes commands the view binds to and turns each into a
 * notification on a public delegate field, so subscribers do the actual marker work. It also owns
 * the popout window, whose DataContext is this instance, so the window and the docked view share
 * state. WindowOpen records whether the popout is shown, and the owning layout reads it to decide
 * whether the docked pane and splitter are needed.
 */
using EldaDex.Events.EventMarkers;
using EldaDex.Models.Enums;
using EldaDex.Plotter.View;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using System;
using System.Windows.Input;

namespace EldaDex.Plotter.ViewModel
{
    public class MasterBridgeEventMarkersViewModel : PropertyChangedBase
    {
        private bool _windowOpen;

        private MarkerPlotAnnotationType _markerPlotType;

        private MasterBridgeEventMarkersView _view;
        private MasterBridgeEventMarkersWindow _window;

        private readonly DelegateCommand _eventMarkersVisibilityCommand;
        private readonly DelegateCommand _closeWindowCommand;
        private readonly DelegateCommand _addEventMarkerCommand;
        private readonly DelegateCommand _addEventMarkerPairCommand;
        private readonly DelegateCommand _addEventMarkerGroupCommnd;
        private readonly DelegateCommand _pairConverterCommand;
        private readonly DelegateCommand _annotationTypeSelectionChangedCommand;

        /// <summary>
        /// These are delegate fields, not events, so outside code can assign or invoke them
        /// directly. Each is raised with a null-conditional invoke, so none needs a subscriber.
        /// </summary>
        public EventHandler<EventArgs> PopInOutWindowEvent;
        public EventHandler<EventArgs> AddEventMarkerToView;
        public EventHandler<EventArgs> AddEventMarkerPairToView;
        public EventHandler<EventArgs> AddEventMarkerGroupToView;
        public EventHandler<EventArgs> PairConverterWindowOpen;
        public EventHandler<MarkerPlotAnnotationTypeChangedEventArgs> PlotMarkerAnnotationTypeChangedEvent;

        public bool WindowOpen { get => _windowOpen; set => SetProperty(ref _windowOpen, value); }
        public MasterBridgeEventMarkersView View { get => _view; set => SetProperty(ref _view, value); }
        public MarkerPlotAnnotationType MarkerPlotType { get => _markerPlotType; set => SetProperty(ref _markerPlotType, value); }

        public MasterBridgeEventMarkersViewModel()
        {

            _eventMarkersVisibilityCommand = new DelegateCommand(OnEventMarkersPopoutWindow);
            _closeWindowCommand = new DelegateCommand(OnCloseWindow);
            _addEventMarkerCommand = new DelegateCommand(OnAddEventMarker);
            _addEventMarkerPairCommand = new DelegateCommand(OnAddEventMarkerPair);
            _addEventMarkerGroupCommnd = new DelegateCommand(OnAddEventMarkerGroup);
            _pairConverterCommand = new DelegateCommand(OnPairConverter);
            _annotationTypeSelectionChangedCommand = new DelegateCommand(OnAnnotationTypeSelectionChanged);

            _windowOpen = false;

            // The docked view is created once here; only the popout window is recreated.
            View = new MasterBridgeEventMarkersView()
            {
                DataContext = this
            };
        }

        public ICommand EventMarkersPopoutWindowCommand { get => _eventMarkersVisibilityCommand; }
        public ICommand CloseWindowCommand { get => _closeWindowCommand; }
        public ICommand AddEventMarkerCommand { get => _addEventMarkerCommand; }
        public ICommand AddEventMarkerPairCommand { get => _addEventMarkerPairCommand; }
        public ICommand AddEventMarkerGroupCommand { get => _addEventMarkerGroupCommnd; }
        public ICommand PairConverterCommand { get => _pairConverterCommand; }
        public ICommand AnnotationTypeSelectionChangedCommand { get => _annotationTypeSelectionChangedCommand; }

        /// <summary>
        /// Each read asks the KeyConfiguration singleton again; nothing is cached here.
        /// </summary>
        public Evrelix.Plotter.Interface.IPlotterActionKeyBinding PlaceEventMarkerBinding
            => Evrelix.Plotter.ViewModel.Controls.KeyConfiguration.Instance.PlaceEventMarker();

        public Evrelix.Plotter.Interface.IPlotterActionKeyBinding PlaceEventMarkerPairBinding
            => Evrelix.Plotter.ViewModel.Controls.KeyConfiguration.Instance.PlaceEventMarkerPair();

        public Evrelix.Plotter.Interface.IPlotterActionKeyBinding PlaceEventMarkerGroupBinding
            => Evrelix.Plotter.ViewModel.Controls.KeyConfiguration.Instance.PlaceEventMarkerGroup();

        /// <summary>
        /// PopInOutWindowEvent fires after closing but before opening, and WindowOpen flips only at
        /// the end, so handlers see the state from before the toggle.
        /// </summary>
        private void OnEventMarkersPopoutWindow(object commandParameter)
        {
            if (WindowOpen)
            {
                CloseWindow();
                PopInOutWindowEvent?.Invoke(this, new EventArgs());
            }
            else
            {
                PopInOutWindowEvent?.Invoke(this, new EventArgs());
                OpenWindow();
            }

            WindowOpen = !WindowOpen;
        }

        /// <summary>
        /// Creates a new window on every call instead of reusing the previous one.
        /// </summary>
        public void OpenWindow()
        {
            _window = new MasterBridgeEventMarkersWindow()
            {
                DataContext = this
            };

            _window.Show();
        }

        /// <summary>
        /// Needs OpenWindow to have run, or _window is null. Clearing Content before Close detaches
        /// the hosted element from the window.
        /// </summary>
        public void CloseWindow()
        {
            _window.Content = null;
            _window.Close();
        }

        /// <summary>
        /// Unlike the toggle, this always ends with WindowOpen false, and the event fires after the
        /// window closes.
        /// </summary>
        public void OnCloseWindow(object commandParameter)
        {
            CloseWindow();
            PopInOutWindowEvent?.Invoke(this, new EventArgs());
            WindowOpen = false;
        }

        /// <summary>
        /// The marker commands only notify subscribers and do no marker work here.
        /// </summary>
        public void OnAddEventMarker(object commandParameter)
        {
            AddEventMarkerToView?.Invoke(this, new EventArgs());
        }

        public void OnAddEventMarkerPair(object commandParameter)
        {
            AddEventMarkerPairToView?.Invoke(this, new EventArgs());
        }

        public void OnAddEventMarkerGroup(object commandParameter)
        {
            AddEventMarkerGroupToView?.Invoke(this, new EventArgs());
        }

        public void OnPairConverter(object commandParameter)
        {
            PairConverterWindowOpen?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// The parameter must be a string holding an integer; anything else makes the cast or
        /// int.Parse throw. The enum cast also accepts numbers the enum does not define, and the
        /// resulting type is then announced to subscribers.
        /// </summary>
        private void OnAnnotationTypeSelectionChanged(object commandParameter)
        {
            // Parse the command parameter into a plot marker type
            MarkerPlotType = (MarkerPlotAnnotationType)int.Parse(
                (string)commandParameter
                );

            PlotMarkerAnnotationTypeChangedEvent?.Invoke(
                this,
                new MarkerPlotAnnotationTypeChangedEventArgs(MarkerPlotType)
                );
        }
    }
}
