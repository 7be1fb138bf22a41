/*
 * Runs one data-collection trial from start to finish and reports where the UI should go next.
 * OnLoaded starts the stream in the background while a loading overlay shows progress, and it
 * chooses a trigger-driven or a delayed/timed configuration from the trial settings. The service's
 * StreamStarted and StreamCompleted events then move a StreamStateTracker through initializing,
 * streaming, stopping and idle, and each handler detaches itself on its first call. The stop
 * command is enabled only while streaming. On completion the stream context is disposed and
 * CloseView is raised, carrying a static review view model on success or nothing after an error.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using SolmeLix.Events;
using EldaDex.API.StreamContext.DataStream;
using IxdaVik.Commands;
using IxdaVik.Extensions;
using IxdaVik.MVVM;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Model.Streaming;
using Plot_and_Store.Service;
using Plot_and_Store.Service.Export;
using Plot_and_Store.Service.Streaming;
using Plot_and_Store.Utility;
using Plot_and_Store.Utility.Factories;
using Plot_and_Store.View.UserControls.Plots;
using Plot_and_Store.ViewModel.MainViewTab.TrialSettings;
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.Plots.Abstract;
using Plot_and_Store.ViewModel.Triggers;

namespace Plot_and_Store.ViewModel.Plots
{
    /// <summary>
    /// View model for the Data Collection View.
    /// </summary>
    public class DataCollectionViewModel : PlotViewModelBase, IContent
    {
        #region Public Const/Static Fields
        public static string STREAM_BUTTON_CONTENT => Properties.Resources.StartNextTrial;
        private static string STREAM_INIT_MESSAGE => Properties.Resources.InitializingStream;
        private static string STREAM_STOP_MESSAGE => Properties.Resources.StoppingStream;
        private static string WAIT_FOR_TRIGGER_MESSAGE => Properties.Resources.WaitingForStartTrigger;
        #endregion
        
        #region Public Events
        /// <summary>
        /// Notifies the parent container that the view model wishes to close its child view.
        /// </summary>
        public event EventHandler<CloseViewEventArgs> CloseView;
        #endregion
        
        #region Private Fields
        /// <summary>
        /// Guards TryPopulateView, which is reached both from AttachView and after stream start-up,
        /// so the init flag and the view reference are read together.
        /// </summary>
        private readonly object _plotControlsLock = new();
        
        private readonly ILogger<DataCollectionViewModel> _logger;
        private readonly OverlayViewModel _overlay;
    
        private readonly StreamViewModelDependencyFactory _dependencyFactory;
        
        private readonly TrialSettingsViewModel _trialSettings;
        private readonly string _trialName;

        private readonly DataCollectionViewModelFactory _streamViewModelFactory;
        
        private readonly DataCollectionService _service;
        private readonly TrialExportService _trialExportService;
        
        private readonly StreamStateTracker _streamState;
        private readonly LoadingOverlayViewModel _loadingOverlay = new();
        private readonly AsyncCommand _stopStreamCommand;
        
        private DataCollectionView _view;
        private bool _isStreamInitialized;
        private TrialInfoViewModel _trialInfo;
        #endregion

        /// <inheritdoc cref="DataCollectionViewModel" />
        public DataCollectionViewModel(ILogger<DataCollectionViewModel> logger, OverlayViewModel overlay,
            StreamViewModelDependencyFactory dependencyFactory, TrialSettingsViewModel trialSettings,
            DataCollectionViewModelFactory streamViewModelFactory,
            DataCollectionService service, TrialExportService trialExportService)
        {
            _logger = logger;
            _overlay = overlay;
            _dependencyFactory = dependencyFactory;
            _trialSettings = trialSettings;
            // The trial name is fetched once here, so the start, the logs and the later review of
            // this instance all share one name.
            _trialName = _trialSettings.StreamingInfo.GetNextTrialName();
            
            _streamViewModelFactory = streamViewModelFactory;
            _service = service;
            _trialExportService = trialExportService;
            
            // UpdateCommands is given to the tracker as its callback; it re-queries the stop
            // command's CanExecute, so the Stop button follows the stream state.
            _streamState = new StreamStateTracker(UpdateCommands);
            // Each of these handlers unsubscribes itself on its first call, so an instance reacts
            // to a single start and a single completion.
            _service.StreamStarted += OnStreamStarted;
            _service.StreamCompleted += OnStreamCompleted;

            // Failures inside the stop routine go to HandleStopStreamException, which forces Idle
            // and closes the view.
            _stopStreamCommand = new AsyncCommand(
                OnStopStreamAsync, CanStopStream, HandleStopStreamException);
            StopStreamButtonContent = new ButtonContent(StopStreamCommand, Properties.Resources.Stop);
        }

        #region Public
        /// <inheritdoc cref="TrialInfo"/>
        public TrialInfoViewModel TrialInfo
        {
            get => _trialInfo;
            private set => SetProperty(ref _trialInfo, value);
        }
        /// <inheritdoc cref="IxdaVik.Commands.ButtonContent"/>
        public ButtonContent StopStreamButtonContent { get; }

        /// <summary>
        /// Request the streamed data to stop.
        /// </summary>
        /// <remarks>
        /// Bound to the TrialToggle View Button.
        /// </remarks>
        public ICommand StopStreamCommand => _stopStreamCommand;
        
        /// <inheritdoc cref="PlotViewModelBase.AttachView"/>
        public override void AttachView(PlotViewBase view)
        {
            // Only a DataCollectionView can take the plot control bar; any other view is logged
            // and ignored, and _view keeps its previous value.
            if (view is DataCollectionView dataCollectionView)
            {
                _view = dataCollectionView;
                // If the stream is already initialized the control bar is filled now; otherwise
                // StartStreamAsync fills it once initialization finishes.
                TryPopulateView();
            }
            else
            {
                _logger.LogWarning("Attempted to attach view {@view} to {@viewModel}", view, this);
            }
        }
        /// <inheritdoc cref="PlotViewModelBase.ReleaseView"/>
        public override void ReleaseView()
        {
            // Later TryPopulateView calls then do nothing until another view is attached.
            _view = null;
        }
        /// <inheritdoc cref="IxdaVik.MVVM.IContent.CanCloseViewAsync"/>
        public async Task<bool> CanCloseViewAsync()
        {
            // The tracker is handed OnStopStreamAsync as the means of reaching Idle, and the close
            // is allowed as soon as that await completes.
            await _streamState.ReturnToIdle(OnStopStreamAsync);
            return true;
        }
        /// <inheritdoc cref="IxdaVik.MVVM.IContent.OnLoaded"/>
        public void OnLoaded()
        {
            // Fire-and-forget: a failure anywhere in start-up is routed to
            // HandleStartStreamException, which shows an error popup and closes the view.
            StartStreamAsync().ExecuteSafeAsync(HandleStartStreamException);
        }
        #endregion
        
        #region Private
        private async Task StartStreamAsync()
        {
            // The same overlay instance is reused for trigger waits, the countdown and stopping;
            // only its message changes.
            _loadingOverlay.LoadingMessage = STREAM_INIT_MESSAGE;
            _overlay.Show(_loadingOverlay);

            ITriggersViewModel triggers = _trialSettings.StreamingInfo.TriggersSettings;
            // If either trigger is enabled, the open-ended triggered stream is chosen; if neither
            // is, the delay and timed-collection settings apply.
            StreamTimerViewModel streamTimer =
                (triggers.IsStartInputTriggerEnabled || triggers.IsOutputTriggerEnabled)
                    ? await StartStartTriggeredStream(triggers.IsStartInputTriggerEnabled)
                    : await StartDelayedStream();

            // The flag is set before TryPopulateView is dispatched, so that call or a later
            // AttachView sees the stream as ready.
            _isStreamInitialized = true;
            TrialInfo = new TrialInfoViewModel(_trialName)
            {
                StreamTimer = streamTimer,
            };
            // Invoke with Send priority runs the populate synchronously on the UI thread, ahead of
            // other queued work.
            Application.Current.Dispatcher.Invoke(
                TryPopulateView,
                DispatcherPriority.Send);
            
            _logger.LogInformation("Started stream");
        }

        private async Task<StreamTimerViewModel> StartStartTriggeredStream(bool startInputTrigger)
        {
            // Triggered trials have no delay, no countdown and an unbounded length
            // (double.MaxValue), so collection ends only through the triggers or a stop request.
            DataStreamTrialConfigModel trialConfig = new DataStreamTrialConfigModel
            {
                TriggerConfigurer = _trialSettings.StreamingInfo.TriggersSettings.GetTriggerConfigurer(),
                CollectionLength = double.MaxValue,
                Delay = 0,
                DelayProgressUpdater = null,
            };

            StreamTimerViewModel timer = await StartStreamAsync(trialConfig);

            // With a start input trigger, the overlay shows a waiting message until StreamStarted
            // hides it; a trial with only an output trigger keeps the initializing message.
            if (startInputTrigger)
            {
                Application.Current.Dispatcher.Invoke(
                    () => _loadingOverlay.LoadingMessage = WAIT_FOR_TRIGGER_MESSAGE,
                    DispatcherPriority.Send);
            }

            return timer;
        }
        
        private async Task<StreamTimerViewModel> StartDelayedStream()
        {
            // A delay applies only when no output trigger is set and delayed streaming is on; for
            // example, delay enabled with an amount of 5 gives Delay = 5, and delay disabled gives
            // 0.
            int delay = 0;
            if (!_trialSettings.StreamingInfo.TriggersSettings.IsOutputTriggerEnabled)
            {
                delay = _trialSettings.StreamingInfo.IsDelayedStreamEnabled
                    ? _trialSettings.StreamingInfo.StreamDelayAmount
                    : 0;
            }
            
            // Timed collection fixes the length, and otherwise it is unbounded; the progress
            // updater feeds the countdown text through HandleStreamDelayCountdown.
            DataStreamTrialConfigModel trialConfig = new DataStreamTrialConfigModel
            {
                TriggerConfigurer = _trialSettings.StreamingInfo.TriggersSettings.GetTriggerConfigurer(),
                CollectionLength = _trialSettings.StreamingInfo.IsTimedCollectionEnabled
                    ? _trialSettings.StreamingInfo.TimedCollectionLength
                    : double.MaxValue,
                Delay = delay,
                DelayProgressUpdater = new ProgressUpdater<int>(HandleStreamDelayCountdown),
            };

            return await StartStreamAsync(trialConfig);
        }

        private async Task<StreamTimerViewModel> StartStreamAsync(IDataStreamTrialConfiguration trialConfig)
        {
            // The state change is marshalled to the UI thread because the tracker's callback
            // raises CanExecuteChanged on the stop command.
            Application.Current.Dispatcher.Invoke(
                () => _streamState.CurrentState = StreamState.InitializingStream,
                DispatcherPriority.Send);
            
            // The service returns the timer that TrialInfo displays; the applied tags and the
            // comments are passed along with the trial name.
            return await _service.StartStreamAsync(_trialName, trialConfig,
                _trialSettings.AppliedTags, _trialSettings.StreamingInfo.Comments);
        }

        private void TryPopulateView()
        {
            lock (_plotControlsLock)
            {
                // Both conditions are needed, because the control bar comes from the started
                // stream and must have a view to go into.
                if(_isStreamInitialized && _view != null)
                    _view.PopulatePlotControlBar(_service.GetPlotControlBar());
            }
        }
        
        private void HandleStreamDelayCountdown(int timerValue)
        {
            if (_trialSettings.StreamingInfo.IsDelayedStreamEnabled)
            {
                // Only values from 1 to StreamDelayAmount update the text; with an amount of 3 the
                // overlay reads 3, 2, 1, and a final 0 is ignored, so the last message stays.
                if (timerValue > 0 && timerValue <= _trialSettings.StreamingInfo.StreamDelayAmount)
                {
                    Application.Current.Dispatcher.Invoke(
                        () => _loadingOverlay.LoadingMessage = string.Format(Properties.Resources.StreamingIn0, timerValue),
                        DispatcherPriority.Send);
                }
            }
        }

        private void HandleStartStreamException(Exception ex)
        {
            _logger.LogWarning(ex, "Could not start stream");
            // After the popup is shown, the view is closed with no successor view model.
            _overlay.Show(new PopupMessageOverlayViewModel(MessageState.Error,
                Properties.Resources.StreamingError,
                Properties.Resources.CouldNotStartStream));
            CloseView?.Invoke(this, new CloseViewEventArgs());
        }

        #region ICommands
        /// <summary>
        /// Stop is offered only in the Streaming state, so it stays disabled while initializing,
        /// stopping or idle.
        /// </summary>
        private bool CanStopStream() => _streamState.CurrentState == StreamState.Streaming;

        private async Task OnStopStreamAsync()
        {
            _loadingOverlay.LoadingMessage = STREAM_STOP_MESSAGE;

            // The overlay and the state change happen together on the UI thread, which disables
            // the stop command before the service is asked to stop.
            Application.Current.Dispatcher.Invoke(
                () =>
                {
                    _overlay.Show(_loadingOverlay);
                    _streamState.CurrentState = StreamState.StoppingStream;
                },
                DispatcherPriority.Send);
                
            _logger.LogInformation("Stopping stream");
            await _service.StopStreamAsync();
            
            // Waits until the state leaves StoppingStream; OnStreamCompleted and
            // HandleStopStreamException both set Idle, so the caller resumes only after completion
            // handling.
            await _streamState.WaitForStateToChangeFrom(StreamState.StoppingStream);
        }
        #endregion
        #region Stream Properties EventHandlers
        private void OnStreamStarted(object sender, EventArgs e)
        {
            // Later StreamStarted events from the shared service are ignored by this instance.
            _service.StreamStarted -= OnStreamStarted;
            
            Application.Current.Dispatcher.Invoke(
                () =>
                {
                    // Entering Streaming enables the stop command through the tracker callback,
                    // and hiding the overlay ends the loading display.
                    _streamState.CurrentState = StreamState.Streaming;
                    _overlay.Hide();
                },
                DispatcherPriority.Send);
        }
        private void OnStreamCompleted(object sender, CollectionCompleteEvent e)
        {
            // The work runs on a thread-pool task, so every UI change inside it goes through the
            // dispatcher; any exception is routed to HandleStopStreamException.
            Task.Run(async () =>
            {
                _service.StreamCompleted -= OnStreamCompleted;
                
                _logger.LogInformation("Stopped stream");
                // Disposing the stream context yields the sample count that the static review view
                // model is built from.
                int sampleCount = await _service.DisposeStreamContextAsync();
                
                // Setting Idle releases any OnStopStreamAsync that is waiting for the state to
                // leave StoppingStream, before the view is replaced.
                Application.Current.Dispatcher.Invoke(() => _streamState.CurrentState = StreamState.Idle, DispatcherPriority.Send);

                // A successful collection passes its review to the parent through CloseView; a
                // failed one shows an error popup and closes with no successor.
                if (e.CollectionSuccessful)
                {
                    StaticReviewViewModel staticReview = _dependencyFactory
                        .GetStaticReviewViewModel(sampleCount, _trialSettings, _streamViewModelFactory,
                            STREAM_BUTTON_CONTENT, _trialExportService);
                    CloseView?.Invoke(this, new CloseViewEventArgs(staticReview));
                }
                else
                {
                    _overlay.Show(new PopupMessageOverlayViewModel(MessageState.Error,
                        Properties.Resources.StreamingError,
                        Properties.Resources.ErrorDuringCollection));
                    CloseView?.Invoke(this, new CloseViewEventArgs());
                }
            }).ExecuteSafeAsync(HandleStopStreamException);
        }

        private void HandleStopStreamException(Exception ex)
        {
            _logger.LogWarning(ex, "Could not stop stream");
            // Idle is forced so that a stop waiting on the state can resume; the error is then
            // reported and the view closed.
            Application.Current.Dispatcher.Invoke(() => _streamState.CurrentState = StreamState.Idle, DispatcherPriority.Send);
            _overlay.Show(new PopupMessageOverlayViewModel(MessageState.Error,
                Properties.Resources.StreamingError,
                Properties.Resources.CouldNotStopStream));
            CloseView?.Invoke(this, new CloseViewEventArgs());
        }

        private void UpdateCommands()
        {
            _stopStreamCommand.InvokeCanExecuteChanged();
        }
        #endregion
        #endregion
    }
}
