/*
 * Plays back a simulated stream and, when it ends, replaces itself with a static review of the
 * streamed trial. Unlike the preview, the stream starts from OnLoaded. StartStreamAsync shows a
 * shared loading overlay and moves to StartingStream, and StreamStarted hides it and moves to
 * Streaming, which enables the single stop command. A stop waits for the state to leave
 * StoppingStream. OnStreamCompleted ends that wait: it disarms, disposes the stream context,
 * builds the review view model, sets Idle and raises CloseView with the review. Failures show an
 * error popup and close the view.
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
using Plot_and_Store.Service.Export;
using Plot_and_Store.Service.Streaming;
using Plot_and_Store.View.UserControls.Plots;
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.Plots.Abstract;
using Plot_and_Store.ViewModel.Plots.TrialSettingsControls;
using Plot_and_Store.Utility.Factories;

namespace Plot_and_Store.ViewModel.Plots;

public class SimulatedStreamViewModel : PlotViewModelBase, IContent
{
    #region Private Fields

    private readonly ILogger<DataCollectionViewModel> _logger;
    /// <summary>
    /// One loading overlay instance is reused for start and stop; its message is swapped before
    /// each Show.
    /// </summary>
    private readonly LoadingOverlayViewModel _loadingOverlay = new();
    private readonly OverlayViewModel _overlay;
    private readonly StreamViewModelDependencyFactory _dependencyFactory;
    private readonly SimulatedStreamViewModelFactory _streamViewModelFactory;
    private readonly SimulatedStreamingService _service;
    private readonly TrialExportService _trialExportService;
    private readonly StreamStateTracker _streamState;
    private readonly AsyncCommand _stopStreamCommand;
    private readonly object _plotControlsLock = new();
    private SimulatedStreamView? _view; // backing reference to UI
    /// <summary>
    /// Set after the service's StartStreamAsync returns; before that, TryPopulateView does nothing.
    /// </summary>
    private bool _isStreamInitialized;
    private TrialInfoViewModel _trialInfo = null!;

    #endregion

    #region Public Properties/Events

    public static string STREAM_BUTTON_CONTENT => Resources.RestreamTrial;
    public TrialInfoViewModel TrialInfo
    {
        get => _trialInfo;
        private set => SetProperty(ref _trialInfo, value);
    }
    private static string STREAM_INIT_MESSAGE => Resources.InitializingStream;
    private static string STREAM_STOP_MESSAGE => Resources.StoppingStream;
    public ButtonContent StopStreamButtonContent { get; }
    public ICommand StopStreamCommand => _stopStreamCommand;
    public event EventHandler<CloseViewEventArgs>? CloseView;

    #endregion

    #region Ctors

    public SimulatedStreamViewModel(
        ILogger<DataCollectionViewModel> logger,
        OverlayViewModel overlay,
        StreamViewModelDependencyFactory dependencyFactory,
        SimulatedStreamViewModelFactory streamViewModelFactory,
        SimulatedStreamingService service,
        TrialExportService trialExportService)
    {
        _logger = logger;
        _overlay = overlay;
        _dependencyFactory = dependencyFactory;
        _streamViewModelFactory = streamViewModelFactory;
        _service = service;
        _trialExportService = trialExportService;
        _streamState = new StreamStateTracker(UpdateCommands);
        _service.StreamStarted += OnStreamStarted;
        // Subscribed once for the view model's life rather than per stop. A completion from any
        // stop path, including CanCloseViewAsync, therefore leads to the review hand-over.
        _service.StreamCompleted += OnStreamCompleted;
        _stopStreamCommand = new AsyncCommand(OnStopStreamAsync, CanStopStream, HandleStopStreamException);
        StopStreamButtonContent = new ButtonContent(_stopStreamCommand, Resources.Stop);
    }

    #endregion

    #region Public Methods

    public override void AttachView(PlotViewBase view)
    {
        // Only a SimulatedStreamView is kept; any other view is logged and ignored.
        if (view is SimulatedStreamView streamView)
        {
            _view = streamView;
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
        // Unlike the preview, closing stops through the same path as the Stop command, so its
        // completion still builds a review view model and raises CloseView.
        await _streamState.ReturnToIdle(OnStopStreamAsync);

        return true;
    }

    public void OnLoaded()
    {
        // Fire-and-forget; exceptions from starting go to HandleStartStreamException instead of
        // reaching the caller.
        StartStreamAsync()
            .ExecuteSafeAsync(HandleStartStreamException);
    }

    #endregion

    #region Private Methods

    private async Task StartStreamAsync()
    {
        _loadingOverlay.LoadingMessage = STREAM_INIT_MESSAGE;
        _overlay.Show(_loadingOverlay);
        Application.Current.Dispatcher.Invoke(() => _streamState.CurrentState = StreamState.StartingStream);

        // The service returns the trial info directly. The overlay stays up until StreamStarted
        // hides it.
        TrialInfo = await _service.StartStreamAsync();
        _isStreamInitialized = true;

        // Whichever of this call and AttachView runs second fills the plot control bar.
        Application.Current.Dispatcher.Invoke(TryPopulateView);

        _logger.LogInformation("Started stream");
    }

    private void TryPopulateView()
    {
        lock (_plotControlsLock)
        {
            if (!_isStreamInitialized || _view is null) return;
            _view.PopulatePlotControlBar(_service.GetPlotControlBar());
        }
    }

    private void HandleStartStreamException(Exception ex)
    {
        _logger.LogWarning(ex, "Could not start stream");
        const string? footerText = null;
        _overlay.Show(new PopupMessageOverlayViewModel(
            MessageState.Error,
            Resources.StreamingError,
            Resources.CouldNotStartStream,
            footerText));

        CloseView?.Invoke(this, new CloseViewEventArgs());
    }

    private bool CanStopStream() => _streamState.CurrentState == StreamState.Streaming;

    private async Task OnStopStreamAsync()
    {
        _loadingOverlay.LoadingMessage = STREAM_STOP_MESSAGE;
        Application.Current.Dispatcher.Invoke(() =>
        {
            _overlay.Show(_loadingOverlay);
            _streamState.CurrentState = StreamState.StoppingStream;
        });

        _logger.LogInformation("Stopping stream");
        await _service.StopStreamAsync();
        // Waits until OnStreamCompleted or HandleStopStreamException sets Idle, so the stop
        // doesn't finish before the review hand-over or the error path has run.
        await _streamState.WaitForStateToChangeFrom(StreamState.StoppingStream);
    }

    private void OnStreamStarted(object? sender, EventArgs e)
    {
        // Unsubscribes itself, so only the first StreamStarted after construction is handled.
        _service.StreamStarted -= OnStreamStarted;
        Application.Current.Dispatcher.Invoke(() =>
        {
            _streamState.CurrentState = StreamState.Streaming;
            _overlay.Hide();
        });
    }

    private void OnStreamCompleted(object? sender, EventArgs e)
    {
        Task.Run(async () =>
        {
            // Unsubscribed first, so a second completion event doesn't build another review.
            _service.StreamCompleted -= OnStreamCompleted;
            _logger.LogInformation("Stopped stream");
            // Disarming comes before the context is disposed. The disposal yields the streamed
            // trial that the review is built from, with disabled trial settings controls and the
            // restream button label.
            await _service.DisarmPipelineAsync();
            var streamedTrial = await _service.DisposeStreamContextAsync();
            var staticReviewViewModel =
                _dependencyFactory.GetStaticReviewViewModel(streamedTrial,
                    new DisabledTrialSettingsControls(), _streamViewModelFactory, STREAM_BUTTON_CONTENT,
                    _trialExportService);

            // Idle is set before CloseView, which releases the wait in OnStopStreamAsync.
            Application.Current.Dispatcher.Invoke(() => _streamState.CurrentState = StreamState.Idle);
            
            CloseView?.Invoke(this, new CloseViewEventArgs(staticReviewViewModel));
        }).ExecuteSafeAsync(HandleStopStreamException);
    }
    
    private void HandleStopStreamException(Exception ex)
    {
        _logger.LogWarning(ex, "Could not stop stream");
        // Setting Idle releases the wait in OnStopStreamAsync even though the stop failed.
        Application.Current.Dispatcher.Invoke(() => _streamState.CurrentState = StreamState.Idle);
        const string? footerText = null;
        _overlay.Show(new PopupMessageOverlayViewModel(
            MessageState.Error,
            Resources.StreamingError,
            Resources.CouldNotStopStream,
            footerText));

        CloseView?.Invoke(this, new CloseViewEventArgs());
    }

    private void UpdateCommands()
    {
        _stopStreamCommand.InvokeCanExecuteChanged();
    }

    #endregion
}
