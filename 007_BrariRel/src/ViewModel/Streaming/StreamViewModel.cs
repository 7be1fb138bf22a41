/*
 * Runs a single calibration stream dialog. It starts streaming as soon as the view loads,
 * configures the stream through the behavior off the UI thread, subscribes to the service's data
 * and completion events, turns each collection event into elapsed and remaining time for a
 * progress bar, and hands the data and final result to the behavior. StreamState is the hub: each
 * change refreshes all four commands and the state-derived properties, notifies the behavior and
 * toggles the loading screen. Save and Cancel are enabled only while Stopped. Leaving the dialog
 * calls CleanUp, lets the behavior save or discard, and raises CloseView with the previous view
 * model.
 */
using Evrelix.CalibrationModule.ViewModel;
using BrariRel.Service;
using BrariRel.Utility;
using BrariRel.Utility.Enums;
using BrariRel.Utility.EventArguments;
using BrariRel.ViewModel.Streaming.Behaviors;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.Extensions;
using IxdaVik.MVVM;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.Resources;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Properties = Evrelix.CalibrationModule.Properties;

namespace BrariRel.ViewModel.Streaming
{
    internal class StreamViewModel : PropertyChangedBase, IContent, IDialogContent
    {
        #region Private Variables
        private StreamingState _streamState;

        //common stream constant
        private const double TRIGNO_FRAME_LENGTH_S = .0135;

        //command variables
        private readonly DelegateCommand _cancelCommand;
        private readonly DelegateCommand _saveCommand;
        private readonly DelegateCommand _cancelStreamCommand;
        private readonly DelegateCommand _streamCommand;

        protected readonly ISolmeLixService _apiService;
        private readonly IContent? _previousViewModel;

        //stream variables
        private double _dataCollectionEventTime;

        /// <summary>
        /// Set to exactly StreamLength before each stream; OnCalibrationDataCollected relies on
        /// that equality to recognise the first event.
        /// </summary>
        private double _remainingStreamTimeDouble;
        private double _elapsedStreamTimeDouble;
        /// <summary>
        /// Number of collection events in the current stream, reset on its first event.
        /// </summary>
        private int _numCollectionEventsReceived;
        private bool _isLoadingScreenVisible;
        #endregion

        #region Public Variables
        public event EventHandler<CloseViewEventArgs>? CloseView;
        #endregion

        #region Constructor
        public StreamViewModel(ISolmeLixService apiService, IStreamBehavior streamBehavior, IContent? previousViewModel)
        {
            _apiService = apiService;
            _previousViewModel = previousViewModel;

            StreamBehavior = streamBehavior;
            // The WPF weak event manager lets the behavior raise change notifications without
            // holding a strong reference to this view model.
            PropertyChangedEventManager.AddHandler(
                StreamBehavior, OnCanSaveChangesPropertyChanged,
                propertyName: nameof(StreamBehavior.CanSaveChanges));

            // The loading screen is shown at construction only if the state is already Startup.
            _isLoadingScreenVisible = StreamState == StreamingState.Startup;
            _cancelCommand = new(_ => ExitStreamView(false), CanCancel);
            _saveCommand = new(_ => ExitStreamView(true), CanSave);
            _cancelStreamCommand = new(OnCancelStream, CanCancelStream);
            _streamCommand = new(OnStream, CanStream);
        }
        #endregion

        #region Public Properties
        public IStreamBehavior StreamBehavior { get; }

        private StreamingState StreamState
        {
            get => _streamState;
            set
            {
                // Dependent notifications, command refresh and the behavior call happen only when
                // the state actually changes.
                if (SetPropertyQuiet(ref _streamState, value))
                {
                    UpdateButtons();

                    RaisePropertyChanged(nameof(IsIdle));
                    RaisePropertyChanged(nameof(IsStreaming));
                    RaisePropertyChanged(nameof(IsInitializingStream));
                    RaisePropertyChanged(nameof(StreamingStateText));

                    // At Startup the behavior clears its calculator, before the loading screen is
                    // toggled.
                    StreamBehavior.OnStreamStateUpdated(StreamState);

                    IsLoadingScreenVisible = StreamState == StreamingState.Startup;
                }
            }
        }
        public double RemainingStreamTimeDouble
        {
            get => _remainingStreamTimeDouble;
            private set
            {
                // Once remaining time reaches the length of one collection event, the
                // cancel-stream command is re-queried so it can disable near the end. For example,
                // 10 frames per event gives 0.135 s, so the re-query starts at 0.135 s or less.
                if (SetProperty(ref _remainingStreamTimeDouble, value, nameof(RemainingStreamTime))
                    && RemainingStreamTimeDouble <= _dataCollectionEventTime)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        _cancelStreamCommand?.InvokeCanExecuteChanged();
                    });
                }
            }
        }
        /// <summary>
        /// Shares its backing field with ProgressValue, so every change also raises ProgressValue
        /// for the progress bar.
        /// </summary>
        protected double ElapsedStreamTimeDouble
        {
            get => _elapsedStreamTimeDouble;
            set
            {
                if (SetProperty(ref _elapsedStreamTimeDouble, value, nameof(ElapsedStreamTimeDouble)))
                {
                    RaisePropertyChanged(nameof(ProgressValue));
                }
            }
        }
        public bool IsIdle => StreamState == StreamingState.Stopped;
        public bool IsLoadingScreenVisible { get => _isLoadingScreenVisible; set => SetProperty(ref _isLoadingScreenVisible, value); }
        public bool IsStreaming => !IsIdle;
        public bool IsInitializingStream => StreamState == StreamingState.Startup;
        public string StreamingStateText => StreamState == StreamingState.Startup ?
            Properties.Resources.StartingStream :
            Properties.Resources.Streaming;
        /// <summary>
        /// For example, 3.6517 is shown as "3.65".
        /// </summary>
        public string RemainingStreamTime => RemainingStreamTimeDouble.ToString("f2");
        public ICommand CancelCommand => _cancelCommand;
        public ICommand SaveCommand => _saveCommand;
        public ICommand CancelStreamCommand => _cancelStreamCommand;
        public ICommand StreamCommand => _streamCommand;
        #endregion

        #region Public Methods
        public void OnLoaded()
        {
            //do nothing
        }

        public void OnViewLoaded()
        {
            // Streaming begins automatically when the view loads, with no user action.
            StreamCommand?.Execute(null);
        }
        #endregion

        #region Private Command Logic Methods
        private bool CanCancel(object arg) => IsIdle;
        /// <summary>
        /// Saving needs both an idle stream and a value from the behavior.
        /// </summary>
        private bool CanSave(object arg) => IsIdle && StreamBehavior.CanSaveChanges;

        private void ExitStreamView(bool saveChanges)
        {
            // Service cleanup runs before the behavior saves and before the view is swapped back.
            _apiService.CleanUp();

            StreamBehavior.OnExit(saveChanges);
            CloseView?.Invoke(this, new(_previousViewModel));
        }
        private bool CanCancelStream(object arg)
        {
            IsLoadingScreenVisible = true;
            // Cancelling is allowed only while actually streaming and while more than one frame's
            // time (0.0135 s) remains.
            return StreamState == StreamingState.Streaming
                && RemainingStreamTimeDouble > TRIGNO_FRAME_LENGTH_S;
        }

        private void OnCancelStream(object obj)
        {
            // The state changes before the stop request so the buttons update at once; Stopped is
            // set when the completion event arrives.
            StreamState = StreamingState.Cancelled;
            Trace.WriteLine("Cancellation requested for calibration stream");

            // Not awaited; any failure is rethrown wrapped in an InvalidOperationException.
            _ = _apiService.StopCalibrationStreamAsync().ExecuteSafeAsync(e =>
            { throw new InvalidOperationException("Exception thrown while cancelling/stopping collection.", e); });
        }
        private bool CanStream(object arg) => IsIdle;

        private void OnStream(object obj)
        {
            _apiService.CleanUp();

            // Remaining time must equal StreamLength before Startup so the first data event can be
            // detected by equality.
            RemainingStreamTimeDouble = StreamBehavior.StreamLength;
            StreamState = StreamingState.Startup;
            // Runs configuration off the UI thread; errors inside CollectInputDataAsync are
            // traced and return the view to Stopped.
            _ = Task.Run(CollectInputDataAsync).ExecuteSafeAsync(e =>
            { throw new InvalidOperationException("Exception thrown while starting collection.", e); });
        }

        private void UpdateButtons()
        {
            //invoke on the UIThread to prevent 'object must be sealed' exception
            //see https://stackoverflow.com/questions/58601931/ui-slider-control
            // -says-type-is-sealed-although-its-not-listed-as-sealed-in-b
            Application.Current.Dispatcher.Invoke(() =>
            {
                _cancelCommand?.InvokeCanExecuteChanged();
                _saveCommand?.InvokeCanExecuteChanged();
                _cancelStreamCommand?.InvokeCanExecuteChanged();
                _streamCommand?.InvokeCanExecuteChanged();
            });
        }
        #endregion

        #region Stream Methods
        private async Task CollectInputDataAsync()
        {
            try
            {
                // configure streaming
                int framesPerCollectionEvent = await StreamBehavior.ConfigureStreamAsync(_apiService, 2);
                // For example, 10 frames per event gives 0.0135 × 10 = 0.135 s per event.
                _dataCollectionEventTime = TRIGNO_FRAME_LENGTH_S * framesPerCollectionEvent;

                // subscribe to getting data
                _apiService.CalibrationDataCollected += OnCalibrationDataCollected;
                // Handlers are attached before the stream starts so that no early event is missed.
                _apiService.CalibrationStreamCompleted += OnCalibrationStreamCompleted;

                // start streaming
                await _apiService.StartCalibrationStreamAsync();

                Trace.WriteLine("Started calibration stream");
            }
            catch (Exception x)
            {
                Trace.WriteLine(x);

                // return to idle so the view can be retried or closed
                _apiService.CalibrationDataCollected -= OnCalibrationDataCollected;
                _apiService.CalibrationStreamCompleted -= OnCalibrationStreamCompleted;
                // State changes go through the dispatcher because this runs on a pool thread.
                Application.Current.Dispatcher.Invoke(() => StreamState = StreamingState.Stopped);
            }
        }

        /// <summary>
        /// Unsubscribing first stops any late data events. Stopped is set before the behavior
        /// computes its result, so the Save command is checked again when the behavior later raises
        /// CanSaveChanges.
        /// </summary>
        private void OnCalibrationStreamCompleted(object? sender, CalibrationStreamCompletedEventArgs e)
        {
            // unsubscribe
            _apiService.CalibrationDataCollected -= OnCalibrationDataCollected;
            _apiService.CalibrationStreamCompleted -= OnCalibrationStreamCompleted;

            StreamState = StreamingState.Stopped;

            IsLoadingScreenVisible = false;

            StreamBehavior.OnStreamCompleted(e);
        }

        protected virtual void OnCalibrationDataCollected(object? sender, CalibrationDataCollectedEventArgs e)
        {
            // Remaining time still equals StreamLength only until the first event reduces it, so
            // this switches Startup to Streaming exactly once per stream, synchronously at Send
            // priority.
            if (RemainingStreamTimeDouble == StreamBehavior.StreamLength)
            {
                _numCollectionEventsReceived = 0;
                Application.Current.Dispatcher.Invoke(() => StreamState = StreamingState.Streaming, DispatcherPriority.Send);
            }

            // With 0.135 s per event and a StreamLength of 5, event 37 gives 4.995 s and event 38
            // gives 5.13 s, which is clamped to 5, leaving 0 remaining.
            var elapsedTime = _dataCollectionEventTime * (++_numCollectionEventsReceived);
            ElapsedStreamTimeDouble = elapsedTime > StreamBehavior.StreamLength
                ? StreamBehavior.StreamLength : elapsedTime;

            Application.Current.Dispatcher.Invoke(() =>
                RemainingStreamTimeDouble = StreamBehavior.StreamLength - ElapsedStreamTimeDouble,
                DispatcherPriority.Send);

            // The behavior receives the clamped elapsed time.
            StreamBehavior.OnDataCollected(ElapsedStreamTimeDouble, e);
        }
        #endregion

        #region Close View Checks
        /// <summary>
        /// Runs on the UI dispatcher so the message box can be shown, and refuses to close while a
        /// stream is active.
        /// </summary>
        public Task<bool> CanCloseViewAsync()
            => Application.Current.Dispatcher.Invoke(() =>
            {
                if (IsStreaming)
                {
                    CustomMessageBox.Show(
                        Properties.Resources.CannotExitCalibrationsWhileStreaming,
                        Properties.Resources.CancelTheCalibrationStreamAndAttemptToExitAgain);
                    return Task.FromResult(false);
                }
                return Task.FromResult(true);
            });

        public Task<bool> CanCloseWindowAsync()
            => Application.Current.Dispatcher.Invoke(() =>
            {
                if (IsStreaming)
                {
                    CustomMessageBox.Show(
                        Properties.Resources.CannotExitCalibrationsWhileStreaming,
                        Properties.Resources.CancelTheCalibrationStreamAndAttemptToExitAgain);
                    return Task.FromResult(false);
                }

                // Even when idle, closing the window asks for confirmation, since unsaved values
                // are discarded.
                bool exitAnyways = CustomMessageBox.Show(
                    Properties.Resources.CloseWithoutSaving,
                    Properties.Resources.ExitCalibration,
                    MessageBoxButton.YesNo)
                    == MessageBoxResult.Yes;
                return Task.FromResult(exitAnyways);
            });
        #endregion

        #region Helpers/Overrides
        /// <summary>
        /// Raised by the behavior, possibly off the UI thread, so the Save command's re-query is
        /// dispatched to the UI.
        /// </summary>
        private void OnCanSaveChangesPropertyChanged(object? sender, PropertyChangedEventArgs e)
        => Application.Current.Dispatcher.Invoke(_saveCommand.InvokeCanExecuteChanged);
        #endregion
        
        #region Progress Bar Values
        /// <summary>
        /// Reads and writes the same field as ElapsedStreamTimeDouble, so the bar tracks elapsed
        /// seconds between 0 and StreamLength.
        /// </summary>
        public double ProgressValue
        { 
            get => _elapsedStreamTimeDouble; 
            set => SetProperty(ref _elapsedStreamTimeDouble, value); 
        }

        public double ProgressMaximum => StreamBehavior.StreamLength;
        public double ProgressMinimum => 0;
        #endregion
    }
}
