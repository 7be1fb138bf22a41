/*
 * Drives a preview stream that starts as soon as the view model is built and ends either by
 * handing over to data collection or by exiting. Construction fires StartPreviewStreamAsync, which
 * shows a loading overlay and moves the StreamStateTracker to StartingStream. The service's
 * StreamStarted event then hides the overlay and moves to Streaming, the only state in which both
 * commands can run. Both commands go through StopStreamAsync, which waits for StreamCompleted,
 * cleans up, returns to Idle and then runs a command-specific completion action that raises
 * CloseView. Failures show an error popup and close the view.
 */
using System.Windows;
using System.Windows.Input;
using Evrelix.Plotter;
using SolmeLix.Events;
using IxdaVik.Commands;
using IxdaVik.Extensions;
using IxdaVik.MVVM;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Properties;
using Plot_and_Store.Service;
using Plot_and_Store.Service.Streaming;
using Plot_and_Store.View.UserControls.Plots;
using Plot_and_Store.ViewModel.MainViewTab.TrialSettings;
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.Plots.Abstract;
using Plot_and_Store.Utility.Factories;

namespace Plot_and_Store.ViewModel.Plots;

public class PreviewStreamViewModel : PlotViewModelBase, IContent
{
    #region Private Fields

    private readonly ILogger<PreviewStreamViewModel> _logger;
    private readonly OverlayViewModel _overlay;
    private readonly PreviewStreamingService _service;
    private readonly DataCollectionViewModelFactory _streamViewModelFactory;
    private readonly StreamStateTracker _streamState;
    private readonly AsyncCommand _startStreamCommand;
    private readonly AsyncCommand _exitPreviewCommand;
    /// <summary>
    /// Serialises TryPopulateView, which is reached both from AttachView and from the end of the
    /// stream start, so _view and _isStreamInitialized are read together under it.
    /// </summary>
    private readonly object _plotControlsLock = new();
    private PreviewStreamView? _view; // backing reference to UI
    /// <summary>
    /// Set only after the service's StartStreamAsync returns, so the plot control bar is not
    /// requested from the service before the stream has started.
    /// </summary>
    private bool _isStreamInitialized;
    private TrialInfoViewModel _trialInfo = null!;

    #endregion

    #region Public Properties/Events

    public TrialSettingsViewModel TrialSettings { get; }

    public TrialInfoViewModel TrialInfo
    {
        get => _trialInfo;
        private set => SetProperty(ref _trialInfo, value);
    }

    private static string PREVIEW_INIT_MESSAGE => Resources.InitializingPreviewStream;
    private static string PREVIEW_STOP_MESSAGE => Resources.StoppingPreviewStream;
    public ButtonContent StartStreamButtonContent { get; }
    public ButtonContent ExitPreviewButtonContent { get; }
    public ICommand StartStreamCommand => _startStreamCommand;
    public ICommand ExitPreviewCommand => _exitPreviewCommand;
    public event EventHandler<CloseViewEventArgs>? CloseView;

    #endregion

    #region Ctors

    public PreviewStreamViewModel(
        ILogger<PreviewStreamViewModel> logger,
        OverlayViewModel overlay,
        PreviewStreamingService service,
        TrialSettingsViewModel trialSettings,
        DataCollectionViewModelFactory streamViewModelFactory)
    {
        _logger = logger;
        _overlay = overlay;
        _service = service;
        TrialSettings = trialSettings;
        _service.StreamStarted += OnStreamStarted;
        _streamViewModelFactory = streamViewModelFactory;
        // The tracker is given UpdateCommands as its callback, so a state change can re-query both
        // commands' CanExecute.
        _streamState = new StreamStateTracker(UpdateCommands);
        // Start shares CanExecute and the error handler with exit. It is enabled only while
        // Streaming, and a failure is reported as a failure to stop, because starting data
        // collection first stops the preview.
        _startStreamCommand = new AsyncCommand(OnStartStreamAsync, CanExitPreview, HandleExitPreviewException);
        StartStreamButtonContent = new ButtonContent(_startStreamCommand, Resources.StartDataCollection);
        _exitPreviewCommand = new AsyncCommand(OnExitPreviewAsync, CanExitPreview, HandleExitPreviewException);
        ExitPreviewButtonContent = new ButtonContent(_exitPreviewCommand, Resources.Exit);

        // Fire-and-forget: the constructor doesn't wait, and an exception from the start goes to
        // HandleStartPreviewStreamException instead of being thrown here.
        StartPreviewStreamAsync()
            .ExecuteSafeAsync(HandleStartPreviewStreamException);
    }

    #endregion

    #region Public Methods

    public override void AttachView(PlotViewBase view)
    {
        // Only a PreviewStreamView is kept; any other view is logged and ignored, and the previous
        // _view stays in place.
        if (view is PreviewStreamView previewView)
        {
            _view = previewView;
            // If the stream started before the view was attached, this is the call that fills the
            // plot control bar.
            TryPopulateView();
        }
        else
            _logger.LogWarning("Attempted to attach view {@view} to {@viewModel}", view, this);
    }

    public override void ReleaseView()
    {
        _view = null;
    }

    public async Task<bool> CanCloseViewAsync()
    {
        // Brings the stream back to Idle before allowing the close. The empty completion action
        // means closing neither opens a data collection view nor disarms the pipeline, unlike the
        // two commands.
        await _streamState.ReturnToIdle(() => StopStreamAsync(() => { }));
        return true;
    }

    public void OnLoaded()
    {
    }

    #endregion

    #region Private Methods

    private async Task StartPreviewStreamAsync()
    {
        var message = new LoadingOverlayViewModel
        {
            LoadingMessage = PREVIEW_INIT_MESSAGE
        };

        _overlay.Show(message);
        // Tracker state changes run through the dispatcher on the UI thread, here and in every
        // other state change in this class.
        Application.Current.Dispatcher.Invoke(() => _streamState.CurrentState = StreamState.StartingStream);

        // The loading overlay stays up after this returns; it is hidden only when the service
        // raises StreamStarted.
        var streamTimer = await _service.StartStreamAsync();
        _isStreamInitialized = true;

        TrialInfo = new TrialInfoViewModel(Resources.PreviewStream)
        {
            StreamTimer = streamTimer
        };

        // Counterpart of the call in AttachView: whichever of the two runs second finds both the
        // view and the started stream, and fills the control bar.
        Application.Current.Dispatcher.Invoke(TryPopulateView);
        _logger.LogInformation("Started preview stream");
    }

    private void TryPopulateView()
    {
        lock (_plotControlsLock)
        {
            if (!_isStreamInitialized || _view is null) return;
            _view.PopulatePlotControlBar(_service.GetPlotControlBar());
        }
    }

    private void HandleStartPreviewStreamException(Exception ex)
    {
        _logger.LogWarning(ex, "Could not start preview stream");
        const string? footerText = null;
        _overlay.Show(new PopupMessageOverlayViewModel(
            MessageState.Error,
            Resources.StreamingError,
            Resources.CouldNotStartPreviewStream,
            footerText));

        // The state is left at StartingStream here, so neither command becomes enabled before the
        // view closes.
        CloseView?.Invoke(this, new CloseViewEventArgs());
    }
    
    private async Task OnStartStreamAsync()
    {
        await StopStreamAsync(OnStreamCompletedStartStream);
    }

    private bool CanExitPreview()
    {
        return _streamState.CurrentState == StreamState.Streaming;
    }

    private async Task OnExitPreviewAsync()
    {
        await StopStreamAsync(OnStreamCompletedExitPreview);
    }

    private void HandleExitPreviewException(Exception ex)
    {
        _logger.LogWarning(ex, "Could not stop preview stream");
        Application.Current.Dispatcher.Invoke(() => _streamState.CurrentState = StreamState.Idle);
        const string? footerText = null;
        _overlay.Show(new PopupMessageOverlayViewModel(
            MessageState.Error,
            Resources.StreamingError,
            Resources.CouldNotStopPreviewStream,
            footerText));

        CloseView?.Invoke(this, new CloseViewEventArgs());
    }
    
    private async Task StopStreamAsync(Action streamCompleteAction)
    {
        var loadingMessage = new LoadingOverlayViewModel
        {
            LoadingMessage = PREVIEW_STOP_MESSAGE
        };

        // A local function, so CleanUpStream can unsubscribe exactly this handler. The cleanup
        // runs on the thread pool, and its failures go to HandleExitPreviewException.
        void EventHandlerDelegate(object? sender, CollectionCompleteEvent _)
        {
            Task.Run(() => CleanUpStream(EventHandlerDelegate, streamCompleteAction)).ExecuteSafeAsync(HandleExitPreviewException);
        }
        
        Application.Current.Dispatcher.Invoke(() =>
        {
            _overlay.Show(loadingMessage);
            _streamState.CurrentState = StreamState.StoppingStream;
        });
        
        // Subscribed before the service's stop is awaited, so a completion raised during that call
        // is not missed.
        _service.StreamCompleted += EventHandlerDelegate;

        await _service.StopStreamAsync();
        _logger.LogInformation("Stopping preview stream");
        // Returns only once the state leaves StoppingStream, which happens when CleanUpStream or
        // HandleExitPreviewException sets Idle. The awaiting command or close request therefore
        // doesn't finish before cleanup.
        await _streamState.WaitForStateToChangeFrom(StreamState.StoppingStream);
    }

    private void OnStreamStarted(object? sender, EventArgs e)
    {
        // Unsubscribes itself, so only the first StreamStarted event after construction is
        // handled.
        _service.StreamStarted -= OnStreamStarted;
        Application.Current.Dispatcher.Invoke(() =>
        {
            _overlay.Hide();
            _streamState.CurrentState = StreamState.Streaming;
        });
    }
    
    private void OnStreamCompletedStartStream()
    {
        // Starting data collection hands over by putting a new view model from the factory into
        // the close arguments.
        CloseView?.Invoke(this, new CloseViewEventArgs(_streamViewModelFactory.GetStreamViewModel()));
    }
    
    private void OnStreamCompletedExitPreview()
    {
        // Disarming runs on the thread pool after the stream context is disposed. The stopping
        // overlay stays up until disarming finishes and CloseView has been raised.
        Task.Run(async () =>
        {
            await _service.DisarmPipelineAsync();
            
            CloseView?.Invoke(this, new CloseViewEventArgs());
            Application.Current.Dispatcher.Invoke(_overlay.Hide);
            
        }).ExecuteSafeAsync(HandleExitPreviewException);
    }

    /// <summary>
    /// The handler is removed first, so a later completion event is not handled by this stop again.
    /// Idle is set only after the context is disposed, which releases the wait in StopStreamAsync,
    /// and the completion action runs last.
    /// </summary>
    private async Task CleanUpStream(EventHandler<CollectionCompleteEvent> streamCompletedEventHandler, Action streamCompleteAction)
    {
        _service.StreamCompleted -= streamCompletedEventHandler;
        _logger.LogInformation("Stopped stream");
        await _service.DisposeStreamContextAsync();
        Application.Current.Dispatcher.Invoke(() => _streamState.CurrentState = StreamState.Idle);
        streamCompleteAction.Invoke();
    }
    
    private void UpdateCommands()
    {
        _startStreamCommand.InvokeCanExecuteChanged();
        _exitPreviewCommand.InvokeCanExecuteChanged();
    }

    #endregion
}
