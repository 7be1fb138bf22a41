/*
 * Runs the review of one stored trial. OnLoaded loads it through StaticReviewService behind a
 * loading overlay, and fills the attached view's plot control bar and overview once loading has
 * finished and a view is attached. The user can exit (optionally saving), switch to streaming, add
 * RMS or normalized EMG channels, open analytics, or export in several formats. Every way out goes
 * through CloseReviewView, which cleans up the service and analytics window and raises CloseView
 * with the next content, if any. Transforms reload by handing over a fresh instance for the same
 * trial id. A trial whose JSON is not up to date is reviewed read-only, which skips every save
 * prompt.
 */
using IxdaVik.Commands;
using IxdaVik.Extensions;
using IxdaVik.MVVM;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Plot_and_Store.Properties;
using Plot_and_Store.Service;
using Plot_and_Store.Service.Analytics;
using Plot_and_Store.Service.Export;
using Plot_and_Store.Service.Streaming;
using Plot_and_Store.Utility.Factories;
using Plot_and_Store.View.UserControls.Plots;
using Plot_and_Store.ViewModel.Export;
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.Plots.Abstract;
using Plot_and_Store.ViewModel.Plots.TrialSettingsControls;
using Plot_and_Store.ViewModel.SignalTransform;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Plot_and_Store.ViewModel.Plots;

/// <summary>
/// Acts as host content that replaces itself by raising CloseView; the event args can carry the
/// next content (a stream view model or a fresh review) or nothing when the review simply ends.
/// </summary>
public class StaticReviewViewModel : PlotViewModelBase, IContent
{
    /// <summary>
    /// Raised by CloseReviewView and by HandleLoadingException; the latter always passes empty
    /// args.
    /// </summary>
    public event EventHandler<CloseViewEventArgs>? CloseView;

    private readonly ILogger<StaticReviewViewModel> _logger;
    /// <summary>
    /// _toastOverlay shows only the success toasts after exports; _overlay carries the loading
    /// spinner, error popups, and the signal-transform and export windows.
    /// </summary>
    private readonly OverlayViewModel _toastOverlay;
    private readonly OverlayViewModel _overlay;
    private readonly StaticReviewService _service;
    /// <summary>
    /// Used for loading, for every export, and as the default id when building a replacement
    /// review.
    /// </summary>
    private readonly int _trialId;
    private readonly IStreamViewModelFactory _streamViewModelFactory;
    private readonly TrialExportService _trialExportService;
    private readonly StaticReviewViewModelDependencyFactory _dependencyFactory;
    private readonly AnalyticsWindowService _analyticsWindowService;
    /// <summary>
    /// These are properties, not constants, so each access reads the current resource value.
    /// </summary>
    private static string EXIT_REVIEW_MESSAGE { get { return Resources.ExitingReview; } }
    private static string LOAD_TRIAL_MESSAGE { get { return Resources.LoadingTrial; } }

    private readonly DelegateCommand _startStreamCommand;
    private readonly AsyncCommand<string> _normalizeEmgCommand;
    private readonly AsyncCommand<string> _applyRmsToEmgCommand;
    private readonly DelegateCommand _signalTransformMoreOptionsCommand;
    private readonly AsyncCommand _exitCommand;
    private readonly DelegateCommand _openAnalyticsWindowCommand;

    public List<ExportOption> ExportOptions { get; }

    /// <summary>
    /// Starts as the first export option (CSV). Each direct export replaces it only after the user
    /// confirms a folder; the "Export As" window never changes it.
    /// </summary>
    private ExportOption _mostRecentlyUsedOption;

    public ButtonContent ExitButtonContent { get; }

    private StaticReviewView? _view;
    /// <summary>
    /// TryPopulateView can be reached from AttachView and from the end of loading; the lock keeps
    /// the two population calls from interleaving.
    /// </summary>
    private readonly object _plotControlsLock = new();
    /// <summary>
    /// Starts true so streaming, exiting and view population stay blocked until LoadTrialAsync
    /// finishes.
    /// </summary>
    private bool _isLoading = true;
    private bool _signalTransformButtonEnabled = false;
    private bool _isAnalyticsWindowOpen = false;
    private bool _isSimulatedStream = false;

    private TrialInfoViewModel _trialInfo;

    /// <summary>
    /// Null until LoadTrialAsync assigns it; analytics, transforms and IsNotReadOnly all check for
    /// that.
    /// </summary>
    private EldaDex.FileManagement.WritingContexts.StaticReviewTrialStorage? _trial;

    public StaticReviewViewModel(
        ILogger<StaticReviewViewModel> logger,
        OverlayViewModel toastOverlay,
        OverlayViewModel overlay,
        StaticReviewService service,
        ITrialSettingsControls trialSettingsControls,
        int trialId,
        IStreamViewModelFactory streamViewModelFactory,
        string streamButtonContent,
        TrialExportService trialExportService,
        StaticReviewViewModelDependencyFactory dependencyFactory)
    {
        _logger = logger;
        _toastOverlay = toastOverlay;
        _overlay = overlay;
        _service = service;
        TrialSettingsControls = trialSettingsControls;
        _trialId = trialId;
        _streamViewModelFactory = streamViewModelFactory;
        StreamButtonContent = streamButtonContent;
        _trialExportService = trialExportService;
        _dependencyFactory = dependencyFactory;

        // Each instance owns its own analytics window service; its close event resets
        // IsAnalyticsWindowOpen so the UI sees the window is gone.
        _analyticsWindowService = new AnalyticsWindowService();
        _analyticsWindowService.OnAnalyticsWindowClose += analyticsService_OnClose;

        _startStreamCommand = new DelegateCommand(OnStartStream, CanStartStream);
        _openAnalyticsWindowCommand = new DelegateCommand(OnOpenAnalyticsWindow);
        _exitCommand = new AsyncCommand(OnExit, CanExit, HandleExitException);
        ExitButtonContent = new ButtonContent(_exitCommand, Resources.Exit);
        _normalizeEmgCommand = new AsyncCommand<string>(OnNormalize, HandleTransformException);
        _applyRmsToEmgCommand = new AsyncCommand<string>(OnApplyRMS, HandleTransformException);
        _signalTransformMoreOptionsCommand = new DelegateCommand(OnSignalTransformMoreOptions);

        // CSV is always the first entry, which is what the default most-recently-used option
        // relies on. The list has six entries, or five when the application language is Japanese,
        // because the CSV-for-Excel entry is then left out.
        ExportOptions = new List<ExportOption>
        {
            new(Resources.ExportToCSV, new AsyncCommand(OnExportToCsv, HandleExportException))
        };
        if (EldaDex.Settings.SettingsUtility.GetApplicationLanguage() != EldaDex.Settings.Enums.Language.Japanese)
        {
            ExportOptions.Add(new ExportOption(Resources.ExportToCSVExcel, new AsyncCommand(OnExportToCsvExcel, HandleExportException)));
        }
        ExportOptions.Add(new ExportOption(Resources.ExportToHPF, new AsyncCommand(OnExportToHpf, HandleExportException)));
        ExportOptions.Add(new ExportOption(Resources.ExportToC3D, new AsyncCommand(OnExportToC3d, HandleExportException)));
        ExportOptions.Add(new ExportOption(Resources.ExportToEVRELIX, new AsyncCommand(OnExportToDotEvrelix, HandleExportException)));
        ExportOptions.Add(new ExportOption(Resources.ExportAs, new AsyncCommand(OnOpenExportWindow, HandleExportException)));

        _mostRecentlyUsedOption = ExportOptions.First();
    }

    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            // Only when SetProperty returns true are the start-stream and exit commands told to
            // re-query CanExecute, since both depend on IsLoading.
            if (SetProperty(ref _isLoading, value))
            {
                _startStreamCommand.InvokeCanExecuteChanged();
                _exitCommand.InvokeCanExecuteChanged();
            }
        }
    }

    public ITrialSettingsControls TrialSettingsControls { get; }

    public bool SignalTransformButtonEnabled
    {
        get => _signalTransformButtonEnabled;
        set
        {
            SetProperty(ref _signalTransformButtonEnabled, value);
        }
    }

    /// <summary>
    /// Derived from the button text passed to the constructor: true only when it equals the
    /// simulated stream's button text.
    /// </summary>
    public bool IsSimulatedStream 
    {
        get => SimulatedStreamViewModel.STREAM_BUTTON_CONTENT.Equals(StreamButtonContent);
    }

    public bool IsAnalyticsWindowOpen
    {
        get => _isAnalyticsWindowOpen;
        set
        {
            SetProperty(ref _isAnalyticsWindowOpen, value);
        }
    }

    public TrialInfoViewModel TrialInfo
    {
        get => _trialInfo;
        private set => SetProperty(ref _trialInfo, value);
    }

    public string StreamButtonContent { get; }

    public ICommand NormalizeEmgCommand => _normalizeEmgCommand;
    public ICommand ApplyRmsToEmgCommand => _applyRmsToEmgCommand;
    public ICommand SignalTransformMoreOptionsCommand => _signalTransformMoreOptionsCommand;
    public ICommand StartStreamCommand => _startStreamCommand;
    public ICommand ExitCommand => _exitCommand;
    public ICommand OpenAnalyticsWindowCommand => _openAnalyticsWindowCommand;

    /// <summary>
    /// Reads true before a trial is loaded (null storage), then follows JsonUpToDate. Loading
    /// raises a change notification only in the false case, because that is the only case where the
    /// value changes.
    /// </summary>
    public bool IsNotReadOnly => _trial?.GenericFileCollection.JsonUpToDate ?? true;

    /// <summary>
    /// Attaching and loading can happen in either order; TryPopulateView runs here and again at the
    /// end of loading, so whichever finishes last fills the view.
    /// </summary>
    public override void AttachView(PlotViewBase view)
    {
        if (view is StaticReviewView staticReviewView)
        {
            _view = staticReviewView;
            TryPopulateView();
        }
        else
        {
            _logger.LogWarning("Attempted to attach view {@view} to {@viewModel}", view, this);
        }
    }

    /// <summary>
    /// With no view, later TryPopulateView calls do nothing.
    /// </summary>
    public override void ReleaseView()
    {
        _view = null;
    }

    /// <summary>
    /// Closing is never refused.
    /// </summary>
    public Task<bool> CanCloseViewAsync()
    {
        return Task.FromResult(true);
    }

    private void analyticsService_OnClose(object? obj, EventArgs e)
    {
        IsAnalyticsWindowOpen = false;
    }

    /// <summary>
    /// Starts the load through the UI dispatcher; any failure is routed to HandleLoadingException
    /// instead of escaping.
    /// </summary>
    public void OnLoaded()
    {
        Application.Current.Dispatcher.Invoke(() =>
            LoadTrialAsync().ExecuteSafeAsync(HandleLoadingException));
    }

    private async Task LoadTrialAsync()
    {
        var loadingOverlayViewModel = new LoadingOverlayViewModel
        {
            LoadingMessage = LOAD_TRIAL_MESSAGE
        };
        _overlay.Show(loadingOverlayViewModel);

        // One service call yields both the display info and the storage object later used for
        // analytics, transforms and read-only checks.
        var load = await _service.LoadTrialAsync(_trialId);
        TrialInfo = load.TrialInfoViewModel;
        _trial = load.MasterBridgeTrial;
        
        // For a trial that is not up to date, the user is told it opens read-only, and
        // IsNotReadOnly is re-announced so bindings pick up the false value.
        if (!_trial.GenericFileCollection.JsonUpToDate)
        {
            Application.Current.Dispatcher.Invoke(() => 
            {
                IxdaVik.Resources.CustomMessageBox.Show(Resources.ErrorLoadingFutureVersion, Resources.OpeningInReadOnlyModeAdvancedExportAndImportAEvrelixFileToEditThisTrial, System.Windows.MessageBoxButton.OK);
                RaisePropertyChanged(nameof(IsNotReadOnly));
            }, DispatcherPriority.Send);
        }
        
        _logger.LogInformation("Loaded trial {trialId}", _trialId);

        // IsLoading must be cleared before TryPopulateView, because population is skipped while
        // loading.
        Application.Current.Dispatcher.Invoke(()  =>
        {
            _overlay.Hide();
            IsLoading = false;
            TryPopulateView();
        }, DispatcherPriority.Send);

        // Enabled only if some component of the loaded trial has at least one EMG channel.
        SignalTransformButtonEnabled = CanApplySignalTransform();

        // Subscribed only after a successful load; CloseReviewView removes the handler again.
        _service.ExportBetweenEventMarkersEvent += OnExportBetweenEventMarkers;
    }

    private void TryPopulateView()
    {
        lock (_plotControlsLock)
        {
            if (!IsLoading && _view != null)
            {
                _view.PopulatePlotControlBar(_service.GetPlotControlBar());
                _view.PopulatePlotOverview(_service.GetPlotOverview());
            }
        }
    }

    /// <summary>
    /// If the storage was assigned before the failure, its trial is disposed. An error popup is
    /// shown, then empty close args let the host leave the review.
    /// </summary>
    private void HandleLoadingException(Exception ex)
    {
        _logger.LogWarning(ex, "Could not load trial");
        _trial?.Trial.Dispose();
        _overlay.Show(new PopupMessageOverlayViewModel(
            MessageState.Error,
            Resources.ReviewError,
            Resources.CouldNotLoadTrial));
        CloseView?.Invoke(this, new CloseViewEventArgs());
    }

    /// <summary>
    /// Blocked while loading or when no stream factory was supplied.
    /// </summary>
    private bool CanStartStream(object? arg)
    {
        return !IsLoading && _streamViewModelFactory != null;
    }

    /// <summary>
    /// Saves and exits the service, then hands over the factory's stream view model. If that fails,
    /// the review still closes, just with no replacement content.
    /// </summary>
    private async void OnStartStream(object? arg)
    {
        try
        {
            await _service.SaveAndExit();
            CloseReviewView(new CloseViewEventArgs(_streamViewModelFactory.GetStreamViewModel()));
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Could not close static review");
            CloseReviewView(new CloseViewEventArgs());
        }
    }

    private bool CanExit()
    {
        return !IsLoading;
    }

    /// <summary>
    /// Read-only trials exit without a prompt and without saving. Otherwise only a "Yes" answer
    /// saves; "No" passes skipSave true.
    /// </summary>
    private async Task OnExit()
    {
        bool isSave = IsNotReadOnly && IxdaVik.Resources.CustomMessageBox.Show(Resources.SaveChanges, Resources.WouldYouLikeToSaveChangesBeforeExitingTrialReview, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes;
        _logger.LogInformation("Exiting Review");
        await OnExitNewContent(null, skipSave: !isSave);
    }

    /// <summary>
    /// Analytics needs the loaded storage; without it the user gets an error popup and the flag
    /// stays unchanged.
    /// </summary>
    private void OnOpenAnalyticsWindow(object? arg)
    {
        if (_trial == null)
        {
            _logger.LogWarning("Could not load analytics: MasterBridge trial was not loaded");
            _overlay.Show(
                new PopupMessageOverlayViewModel(
                    MessageState.Error, Resources.CouldNotOpenAnalytics, Resources.TheTrialInformationWasNotLoaded));
            return;
        }

        _analyticsWindowService.Open(_trial);
        IsAnalyticsWindowOpen = true;
    }

    /// <summary>
    /// The field is copied to a local before the null check and the channel search.
    /// </summary>
    private bool CanApplySignalTransform()
    {
        var masterBridgeTrial = _trial;

        if (masterBridgeTrial != null)
        {
            return masterBridgeTrial.Trial.Components.Any(x => x.Channels.Any(y => y.ChannelType == SolmeLix.Utils.ChannelTypes.EMG));
        }
        return false;
    }

    /// <summary>
    /// The param picks the RMS window in seconds: "High" gives 300.0/1000 = 0.3, "Medium" 0.15,
    /// "Low" 0.05, and any other value, null included, 0.25. The channel work runs off the UI
    /// thread. Afterwards the review saves and hands over to a fresh instance of the same trial so
    /// the new channels get loaded.
    /// </summary>
    private async Task OnApplyRMS(string param)
    {
        if (_trial == null) return;
        if (IxdaVik.Resources.CustomMessageBox.Show(Resources.ApplyRMSToRawEMGChannels, Resources.AreYouSureYouWantToAddRMSChannels, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
        {
            double rmsWindowSize;
            switch(param)
            {
                case "High": rmsWindowSize = 300.0 / 1000; break;
                case "Medium": rmsWindowSize = 150.0 / 1000; break;
                case "Low": rmsWindowSize = 50.0 / 1000; break;
                default: rmsWindowSize = 250.0 / 1000; break;
            }
            await Task.Run(() =>
            {
                _service.ApplyRmsToEmgChannels(_trial, rmsWindowSize);
            });

            await OnExitNewContent(GetDifferentTrialView(_trialId), false);
        }
    }

    /// <summary>
    /// Uses the same string-to-window mapping as OnApplyRMS, then saves and reloads the same trial
    /// the same way.
    /// </summary>
    private async Task OnNormalize(string param)
    {
        if (_trial == null) return;
        if (IxdaVik.Resources.CustomMessageBox.Show(Resources.NormalizeRawEMGChannels, Resources.AreYouSureYouWantToAddNormalizedEmgChannels, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
        {
            double rmsWindowSize;
            switch (param)
            {
                case "High": rmsWindowSize = 300.0 / 1000; break;
                case "Medium": rmsWindowSize = 150.0 / 1000; break;
                case "Low": rmsWindowSize = 50.0 / 1000; break;
                default: rmsWindowSize = 250.0 / 1000; break;
            }
            await Task.Run(() =>
            {
                _service.NormalizeEmgChannels(_trial, rmsWindowSize);
            });

            await OnExitNewContent(GetDifferentTrialView(_trialId), false);
        }
    }

    /// <summary>
    /// The window gets the storage as it is, plus a reload callback that saves, exits and reopens
    /// this trial through a fresh instance.
    /// </summary>
    private void OnSignalTransformMoreOptions(object? param)
    {
        var signalTransformViewModel =
            _dependencyFactory
            .CreateSignalTransformViewModel(
                storage: _trial,
                reload: () => OnExitNewContent(GetDifferentTrialView(_trialId), false),
                overlay: _overlay);
        _overlay.Show(signalTransformViewModel);
    }

    /// <summary>
    /// The new instance shares every service, overlay and factory with this one and is given the
    /// current view. Because it starts with IsLoading true, attaching does not populate anything
    /// until its own load finishes.
    /// </summary>
    private IContent GetDifferentTrialView(int trialId)
    {
        StaticReviewViewModel newViewModel = new(
            _logger,
            _toastOverlay,
            _overlay,
            _service,
            TrialSettingsControls,
            trialId,
            _streamViewModelFactory,
            StreamButtonContent,
            _trialExportService,
            _dependencyFactory);
        newViewModel.AttachView(_view);

        return newViewModel;
    }

    /// <summary>
    /// The view is closed only when exiting succeeds, so the caller receives the replacement
    /// content, or null when only exiting; on failure the error is passed on to the caller.
    /// </summary>
    private async Task OnExitNewContent(IContent? newContentViewModel, bool skipSave = false)
    {
        // The caller's exception handler runs only after this finally block, so the overlay is
        // already hidden when HandleExitException, HandleTransformException or
        // HandleExportException shows its popup.
        try
        {
            await LoadingOverlayViewModel.ConditionallyLoad(ExitReview(skipSave), EXIT_REVIEW_MESSAGE, _overlay, false);
            CloseReviewView(new CloseViewEventArgs(newContentViewModel));
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Could not close static review");
            throw;
        }
        finally
        {
            _overlay.Hide();
        }
    }

    /// <summary>
    /// The pipeline is disarmed before either path, so sensors are released whether or not the
    /// trial is saved.
    /// </summary>
    private async Task ExitReview(bool skipSave)
    {
        // Disconnect evrelix sensors if the pipeline still exists.
        await _service.TryDisarmPipelineAsync();

        if (skipSave)
        {
            await _service.Exit();
        }
        else
        {
            await _service.SaveAndExit();
        }
    }

    /// <summary>
    /// Returns true only when the user agreed and the save finished. Read-only trials are never
    /// prompted and return false. The direct exporters ignore the result; the export window
    /// receives this method as its save callback.
    /// </summary>
    private async Task<bool> OnSaveBeforeExport()
    {
        if (IsNotReadOnly && IxdaVik.Resources.CustomMessageBox.Show(Resources.SaveChanges, Resources.WouldYouLikeToSaveChangesBeforeExporting, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
        {
            await _service.Save();
            return true;
        }
        return false;
    }

    /// <summary>
    /// A cancelled folder dialog returns before any save prompt or change to the most-recently-used
    /// option. The path is built as folder + "/" + trial name + extension, e.g. folder D:\Out and
    /// trial Jump1 give D:\Out/Jump1.csv.
    /// </summary>
    private async Task OnExportToCsv()
    {
        var dialog = new System.Windows.Forms.FolderBrowserDialog()
        {
            Description = Resources.ChooseCSVExportLocation,
            UseDescriptionForTitle = true
        };
        if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            return;

        await OnSaveBeforeExport();

        // The option is found by its display text, so each option's resource string must be unique
        // in the list, or First picks the wrong entry.
        _mostRecentlyUsedOption = ExportOptions.First(o => o.OptionsName == Resources.ExportToCSV);
        RaisePropertyChanged(nameof(MostRecentlyUsedCommand));
        RaisePropertyChanged(nameof(MostRecentlyUsedCommandName));

        string filePath = dialog.SelectedPath + "/" + TrialInfo.TrialName + ".csv";

        // The exporter differs from the Excel variant only in its second constructor argument.
        await _trialExportService.ExportTrialFromId(filePath, new EldaDex.FileManagement.Utility.CsvExporter(true, false), _trialId);


        // display toast
        await ToastOverlayViewModel.DisplayToast(MessageState.Success, _toastOverlay, Resources.CSVExportComplete);
    }

    /// <summary>
    /// This option is only listed, and so only reachable, when the language is not Japanese.
    /// </summary>
    private async Task OnExportToCsvExcel()
    {
        var dialog = new System.Windows.Forms.FolderBrowserDialog()
        {
            Description = Resources.ChooseCSVExportLocation,
            UseDescriptionForTitle = true
        };
        if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            return;

        await OnSaveBeforeExport();

        _mostRecentlyUsedOption = ExportOptions.First(o => o.OptionsName == Resources.ExportToCSVExcel);
        RaisePropertyChanged(nameof(MostRecentlyUsedCommand));
        RaisePropertyChanged(nameof(MostRecentlyUsedCommandName));

        // Uses the same file name and extension as plain CSV, so both variants write to the same
        // path in a given folder.
        string filePath = dialog.SelectedPath + "/" + TrialInfo.TrialName + ".csv";

        await _trialExportService.ExportTrialFromId(filePath, new EldaDex.FileManagement.Utility.CsvExporter(true, true), _trialId);


        // display toast
        await ToastOverlayViewModel.DisplayToast(MessageState.Success, _toastOverlay, Resources.CSVExportComplete);
    }


    /// <summary>
    /// Same dialog, save and bookkeeping flow as CSV, but written with the HPF exporter to a .hpf
    /// file.
    /// </summary>
    private async Task OnExportToHpf()
    {
        var dialog = new System.Windows.Forms.FolderBrowserDialog()
        {
            Description = Resources.ChooseHPFExportLocation,
            UseDescriptionForTitle = true
        };
        if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            return;

        await OnSaveBeforeExport();

        _mostRecentlyUsedOption = ExportOptions.First(o => o.OptionsName == Resources.ExportToHPF);
        RaisePropertyChanged(nameof(MostRecentlyUsedCommand));
        RaisePropertyChanged(nameof(MostRecentlyUsedCommandName));

        string filePath = dialog.SelectedPath + "/" + TrialInfo.TrialName + ".hpf";

        await _trialExportService.ExportTrialFromId(filePath, new EldaDex.FileManagement.Utility.HpfExporter(), _trialId);


        // display toast
        await ToastOverlayViewModel.DisplayToast(MessageState.Success, _toastOverlay, Resources.HPFExportComplete);
    }

    /// <summary>
    /// Same flow as HPF, using the C3D exporter and a .c3d file.
    /// </summary>
    private async Task OnExportToC3d()
    {
        var dialog = new System.Windows.Forms.FolderBrowserDialog()
        {
            Description = Resources.ChooseC3DExportLocation,
            UseDescriptionForTitle = true
        };
        if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            return;

        await OnSaveBeforeExport();

        _mostRecentlyUsedOption = ExportOptions.First(o => o.OptionsName == Resources.ExportToC3D);
        RaisePropertyChanged(nameof(MostRecentlyUsedCommand));
        RaisePropertyChanged(nameof(MostRecentlyUsedCommandName));

        string filePath = dialog.SelectedPath + "/" + TrialInfo.TrialName + ".c3d";

        await _trialExportService.ExportTrialFromId(filePath, new EldaDex.FileManagement.Utility.C3dExporter(), _trialId);


        // display toast
        await ToastOverlayViewModel.DisplayToast(MessageState.Success, _toastOverlay, Resources.C3DExportComplete);
    }

    /// <summary>
    /// Same flow, but this export takes a list of trial ids instead of an exporter object; here the
    /// list holds only this trial.
    /// </summary>
    private async Task OnExportToDotEvrelix()
    {
        var dialog = new System.Windows.Forms.FolderBrowserDialog()
        {
            Description = Resources.ChooseEVRELIXExportLocation,
            UseDescriptionForTitle = true
        };
        if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            return;

        await OnSaveBeforeExport();

        _mostRecentlyUsedOption = ExportOptions.First(o => o.OptionsName == Resources.ExportToEVRELIX);
        RaisePropertyChanged(nameof(MostRecentlyUsedCommand));
        RaisePropertyChanged(nameof(MostRecentlyUsedCommandName));

        // With folder D:\Out and trial Jump1 this gives D:\Out/Jump1.evrelix.
        string filePath = dialog.SelectedPath + "/" + TrialInfo.TrialName + ".evrelix";

        List<int> trialIds = new List<int>() { _trialId };
        await _trialExportService.ExportTrialAsDotEvrelixAsync(filePath, trialIds);

        // display toast
        await ToastOverlayViewModel.DisplayToast(MessageState.Success, _toastOverlay, Resources.EVRELIXExportComplete);
    }

    /// <summary>
    /// Service cleanup and the analytics window are handled before the host is told to switch
    /// content. The export-between-markers handler is detached last.
    /// </summary>
    private void CloseReviewView(CloseViewEventArgs args)
    {
        _service.CleanUp();
        _analyticsWindowService.Close();
        IsAnalyticsWindowOpen = false;
        CloseView?.Invoke(this, args);

        // Remove export between event markers listener
        _service.ExportBetweenEventMarkersEvent -= OnExportBetweenEventMarkers;
    }

    /// <summary>
    /// Exit failures leave the review open and show an error popup.
    /// </summary>
    private void HandleExitException(Exception exception)
    {
        _logger.LogWarning(exception, "Error exiting");
        _overlay.Show(new PopupMessageOverlayViewModel(
            MessageState.Error,
            Resources.ErrorExiting,
            Resources.TrialClosedUnsuccessfully));
    }

    /// <summary>
    /// Shared by every export option's command; it logs the failure and shows an error popup.
    /// </summary>
    private void HandleExportException(Exception exception)
    {
        _logger.LogWarning(exception, "Could not export file");

        _overlay.Show(
            new PopupMessageOverlayViewModel(
                MessageState.Error, Resources.ExportError, Resources.CouldNotExportFile));
    }

    /// <summary>
    /// Shared by the RMS and normalize commands, which may fail either in the channel work or in
    /// the reload that follows.
    /// </summary>
    private void HandleTransformException(Exception exception)
    {
        _logger.LogWarning(exception, "Could not generate and load signal transform");
        _overlay.Show(
            new PopupMessageOverlayViewModel(MessageState.Error, Resources.SignalTransformError, Resources.CouldNotGenerateTransformChannel)
        );
    }

    /// <summary>
    /// Both values follow _mostRecentlyUsedOption; the export methods raise change notifications
    /// for them by name.
    /// </summary>
    public string? MostRecentlyUsedCommandName => _mostRecentlyUsedOption.OptionsName;

    public ICommand? MostRecentlyUsedCommand => _mostRecentlyUsedOption.Command;

    /// <summary>
    /// The export window gets two callbacks: a reload that exits without saving and opens a review
    /// of the given trial id, and the save-before-export prompt.
    /// </summary>
    private async Task OnOpenExportWindow()
    {
        int[] trialId = new int[] { _trialId };
        ExportAdvancedViewModel exportWindow = await _dependencyFactory.CreateExportWindowViewModelAsync(
            _trialExportService, 
            _overlay,
            trialId,
            (trialId) => OnExitNewContent(GetDifferentTrialView(trialId), skipSave: true),
            OnSaveBeforeExport
            );

        _overlay.Show(exportWindow);
    }

    /// <summary>
    /// Opens the same advanced export window, preset to the span of the event markers. Only the
    /// first and last markers are used, in either order: first 12.5 and last 3.0 give start 3.0 and
    /// end 12.5.
    /// </summary>
    private async void OnExportBetweenEventMarkers(object? sender, EldaDex.Events.EventMarkers.MasterBridgeEventMarkersEventArgs e)
    {
        
        int[] trialId = new int[] { _trialId };

        ExportAdvancedViewModel exportWindow = await _dependencyFactory.CreateExportWindowViewModelAsync(
            _trialExportService,
            _overlay,
            trialId,
            (trialId) => OnExitNewContent(GetDifferentTrialView(trialId), skipSave: true),
            OnSaveBeforeExport
            );

        double startTime = Math.Min(e.EventMarkers.First().TimeStamp, e.EventMarkers.Last().TimeStamp);

        double endTime = Math.Max(e.EventMarkers.First().TimeStamp, e.EventMarkers.Last().TimeStamp);

        var fixedStartTime = startTime;
        var fixedEndTime = endTime;

        exportWindow.AdvancedTimesControlsView.SetStartEndTime(fixedStartTime, fixedEndTime);
        _overlay.Show(exportWindow);
    }

    /// <summary>
    /// Pairs a display name with its command; the name also serves as the lookup key when recording
    /// the most-recently-used option.
    /// </summary>
    public record ExportOption(string OptionsName, ICommand Command);
}
