/*
 * Gathers export choices (file name, file type, destination folder, sensors, sampling-rate sync
 * and time range) from child view models and exports one or several trials with them. The
 * constructor subscribes PropertyChangedHandler to each child, which copies the child's values
 * into private fields and re-raises CanExport. Running ExportAdvanced runs Export on a background
 * task behind a loading overlay. Export saves pending changes, stores the destination folder,
 * picks an exporter by the file-type string, writes the files and collects per-trial failures. A
 * single trial is trimmed to the chosen time range and sensors, while a batch only gets
 * resampling, and the trials are disposed once the export ends or the overlay closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Castle.Core.Internal;
using SolmeLix.Bridge;
using EldaDex.FileManagement.Utility;
using EldaDex.Models;
using EldaDex.Utility.Extensions;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Properties;
using Plot_and_Store.Service;
using Plot_and_Store.Service.Export;
using Plot_and_Store.ViewModel.Export.Fields;
using Plot_and_Store.ViewModel.Overlay;
using Signals;
using System.ComponentModel;
using System.Linq;
using MasterBridgeTrial = EldaDex.Models.MasterBridgeTrial;

namespace Plot_and_Store.ViewModel.Export;

public class ExportAdvancedViewModel : PropertyChangedBase, IDisposable, IOverlayContent
{
    /// <summary>
    /// Seconds per frame; multiplied by the frame concatenation length, it turns the second-based
    /// start and end times into frame numbers.
    /// </summary>
    public static double FRAME_INTERVAL = 0.0135;
    private readonly int[] _allTrialId;

    private readonly ILogger<ExportAdvancedViewModel> _logger;

    private readonly OverlayViewModel _toastOverlay;
    private readonly OverlayViewModel _overlay;

    private readonly TrialExportService _trialExportService;

    private bool _canExport;

    private List<Guid> _selectedSensors;
    private bool _isSyncSamplingRates;

    private int _startSeconds;
    private int _endSeconds;
    private bool _includeTimeSeries;
    private bool _isTimeSeriesEnabled;
    private bool _reviewOnExport;
    private bool _canReviewForFileType;

    private string _fileName = "";
    private string _fileType = "";
    private string _selectedPath = "";

    /// <summary>
    /// True only when exactly one trial is exported; it decides whether time controls, frame limits
    /// and the load-after-export option exist at all.
    /// </summary>
    private bool _AdvanceOptions = true;
    /// <summary>
    /// Callback that loads a trial by the ID returned from re-importing the exported file; it is
    /// only used for single EVRELIX exports with review turned on.
    /// </summary>
    private Func<int,Task>? _loadTrial;
    /// <summary>
    /// Optional save step run before exporting; when it reports true, the trials are fetched again
    /// by ID.
    /// </summary>
    private Func<Task<bool>>? _saveChanges;

    private readonly AsyncCommand _exportAdvanced;

    private readonly MasterBridgeTrial[] _allTrials;

    
    public ExportAdvancedViewModel(ILogger<ExportAdvancedViewModel> logger,
        MasterBridgeTrial[] allTrials,
        TrialExportService trialExportService,
        OverlayViewModel toastOverlay,
        OverlayViewModel overlay,
        int[] trialId,
        Func<int,Task> loadTrial,
        Func<Task<bool>>? saveChanges = null)
    {
        _logger = logger;
        // A batch export turns off the advanced options, so the per-trial time range and sensor
        // trimming are never set up for it.
        if (allTrials.Length>1){
            _AdvanceOptions = false;
        }
        _allTrials = allTrials;
        _trialExportService = trialExportService;
        _toastOverlay = toastOverlay;
        _overlay = overlay;
        _allTrialId = trialId;
        FileNameView = new FileNameFieldViewModel(!_AdvanceOptions);
        // The first trial's name is the default file name; _fileName is set directly because the
        // handler only sees later changes.
        FileNameView.FileNameWithoutExtension = _allTrials[0].TrialName;
        _fileName =  _allTrials[0].TrialName;
        FileNameView.PropertyChanged += PropertyChangedHandler;
        FileSelectorView = new FileTypeSelectorViewModel();
        FileSelectorView.PropertyChanged += PropertyChangedHandler;
        var folderPath = SolmeLix.Bridge.MasterBridge.Instance.SettingsManager.Settings.ExportDefaultFolderPath;
        // A saved default folder that no longer exists falls back to the user's Documents folder.
        if(!Directory.Exists(folderPath))
        {
            folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
        }
        FileDestinationView = new DirectoryPathFieldViewModel(folderPath);
        FileDestinationView.PropertyChanged += PropertyChangedHandler;
        _selectedPath = folderPath;

        AdvancedSensorOptionsView = new SensorOptionsViewModel(allTrials);
        AdvancedSensorOptionsView.PropertyChanged += PropertyChangedHandler;
        // Only a single trial gets frame limits, the initial sensor list and time controls; in
        // batch mode _maxFrameNumber stays 0 and AdvancedTimesControlsView stays null.
        if (_AdvanceOptions){
            _maxFrameNumber = allTrials[0].DataStream.TotalNumConcatenatedFrames;
            var orderedComponents = allTrials[0].Components;
            _selectedSensors = allTrials[0].ConstructChannelGuids(true);
            AdvancedTimesControlsView = new TimeControlsViewModel(allTrials[0]);
            AdvancedTimesControlsView.PropertyChanged += PropertyChangedHandler;
            _startSeconds = 0;
            _canReviewForFileType = false;
            _reviewOnExport = false;
            // Rounding to two decimals before the ceiling keeps tiny overshoots from adding a
            // second: 12.004 becomes 12.00 and then 12, while 12.006 becomes 12.01 and then 13.
            var roundedCollectionTime = Math.Ceiling(Math.Round(allTrials[0].CollectionTime, 2));
            _endSeconds = (int)roundedCollectionTime;
        }
        // Exceptions thrown from OnExportAdvanced are routed to HandleExportException.
        _exportAdvanced = new AsyncCommand(OnExportAdvanced, HandleExportException);
        CloseExport = new DelegateCommand(OnClose);
        _isTimeSeriesEnabled = false;
        _includeTimeSeries = false;
        _isSyncSamplingRates = false;
        _reviewOnExport = false;
        _loadTrial = loadTrial;
        _saveChanges = saveChanges;

        _canExport = FileSelectorView.HasFileType;
    }

    public ICommand ExportAdvanced => _exportAdvanced;
    public ICommand CloseExport { get; }
    public event EventHandler<OverlayCloseRequestedEventArgs>? CloseRequested;

    public bool IsAdvanceOptionsVisible => _AdvanceOptions;
    public bool IncludeTimeSeries
    {
        get => _includeTimeSeries;
        set => SetProperty(ref _includeTimeSeries, value);
    }

    public bool IsTimeSeriesEnabled
    {
        get => _isTimeSeriesEnabled;
        set => SetProperty(ref _isTimeSeriesEnabled, value);
    }
    public bool ReviewOnExport
    {
        get => _reviewOnExport;
        set => SetProperty(ref _reviewOnExport, value);
    }
    public bool CanLoadAfterExport
    {
        get => _canReviewForFileType;
        set => SetProperty(ref _canReviewForFileType, value);
    }

    public bool CanExport
    {
        // Export needs a file type, a non-empty name unless trial names are used, and at least one
        // selected sensor unless several trials are exported.
        get => FileSelectorView.HasFileType && (!string.IsNullOrEmpty(FileNameView.FileNameWithoutExtension) || FileNameView.UseTrialNames) && (AdvancedSensorOptionsView.SelectedSensors?.Count > 0 || _allTrials.Length > 1);
    }

    public FileNameFieldViewModel FileNameView { get; set; }
    public FileTypeSelectorViewModel FileSelectorView { get; set; }
    public DirectoryPathFieldViewModel FileDestinationView { get; set; }

    public SensorOptionsViewModel AdvancedSensorOptionsView { get; set; }
    public TimeControlsViewModel AdvancedTimesControlsView { get; set; }

    /// <summary>
    /// Routes each child's change by property name into the matching private field, so Export can
    /// read plain fields from its background thread.
    /// </summary>
    private void PropertyChangedHandler(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(FileNameView.FileNameWithoutExtension))
        {
            _fileName = FileNameView.FileNameWithoutExtension;
            RaisePropertyChanged(nameof(CanExport));
        }
        if (e.PropertyName == nameof(FileSelectorView.FileType))
        {
            _fileType = FileSelectorView.FileType;
            // Only the two CSV types can carry a time series; selecting one of them turns the
            // option on, and any other type turns it off and disables it.
            if (_fileType == "CSV (*.CSV)" || _fileType == "CSV Excel (*.CSV)")
            {
                IsTimeSeriesEnabled = true;
                IncludeTimeSeries = true;
            }
            else
            {
                IsTimeSeriesEnabled = false;
                IncludeTimeSeries = false;
            }
            if (_AdvanceOptions)
            {
                // Loading after export is offered only for EVRELIX files, and review is reset to
                // off whenever the file type changes.
                if (_fileType == "EVRELIX (*.EVRELIX)"){
                    CanLoadAfterExport = true;
                    ReviewOnExport = false;
                }else{
                    CanLoadAfterExport = false;
                    ReviewOnExport = false;
                }
            }

            RaisePropertyChanged(nameof(CanExport));
        }
        // A path change doesn't affect CanExport, so no notification is raised for it.
        if (e.PropertyName == nameof(FileDestinationView.DirectoryPath))
        {
            _selectedPath = FileDestinationView.DirectoryPath;
        }
        if (e.PropertyName == nameof(AdvancedSensorOptionsView.SelectedSensors))
        {
            _selectedSensors = AdvancedSensorOptionsView.SelectedSensors;
            RaisePropertyChanged(nameof(CanExport));
        }
        if (e.PropertyName == nameof(AdvancedSensorOptionsView.IsSyncSamplingRates))
        {
            _isSyncSamplingRates = AdvancedSensorOptionsView.IsSyncSamplingRates;
        }
        // Start and end seconds only change through the time controls, which exist only for a
        // single trial.
        if (e.PropertyName == nameof(AdvancedTimesControlsView.StartSeconds))
        {
            _startSeconds = AdvancedTimesControlsView.StartSeconds;
        }
        if (e.PropertyName == nameof(AdvancedTimesControlsView.EndSeconds))
        {
            _endSeconds = AdvancedTimesControlsView.EndSeconds;
        }
    }

    /// <summary>
    /// Logs the failure, disposes the trials and closes the overlay with an error popup.
    /// </summary>
    private void HandleExportException(Exception exception){
        _logger.LogError(exception, "Error during advanced export");
        Dispose();
        CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs(new PopupMessageOverlayViewModel(MessageState.Error, Resources.ExportError, Resources.CouldNotExportFile)));
    }

    private int CalculateStartFrameNumber(int frameConcatenationLength)
    {
        // Example with length 1: a start of 10 s gives 10 / 0.0135 = 740.74, plus 1 is 741.74,
        // floored to frame 741; the result is clamped to 1.._maxFrameNumber.
        var startFrameNumber = (int)Math.Floor(_startSeconds / (FRAME_INTERVAL * frameConcatenationLength) + 1);
        return Math.Clamp(startFrameNumber, 1, _maxFrameNumber);
    }

    private int CalculateNumConcatenatedFrames(int startFrameNumber, int frameConcatenationLength)
    {
        var totalFrames = _maxFrameNumber;
        // The ceiling rounds the end frame up so the end second is included: 20 s gives 1481.48 +
        // 1 = 1482.48, so frame 1483; with start 741 the count is 1483 − 741 + 1 = 743.
        var endFrameNumber = (int)Math.Ceiling(_endSeconds / (FRAME_INTERVAL * frameConcatenationLength) + 1);
        endFrameNumber = Math.Clamp(endFrameNumber, 1, totalFrames);
        return endFrameNumber - startFrameNumber + 1;
    }

    private string GetFileName(string selectedPath, string fileName, string fileType)
    {
        // Unless trial names are used, the user-entered name replaces the trial name passed in.
        if (!FileNameView.UseTrialNames)
            fileName = _fileName;
        var filepath = Path.Combine(selectedPath, fileName + fileType);
        var attempts = 2;
        // Never overwrites: if "Run.csv" exists, this tries "Run_2.csv", then "Run_3.csv", until a
        // free name is found.
        while (File.Exists(filepath))
        {
            filepath = Path.Combine(selectedPath, $"{fileName}_{attempts++}{fileType}");
        }
        return filepath;
    }

    private (int, int) GetTrimmingConstraints(MasterBridgeTrial trial)
    {
        // The frame concatenation length comes from the first trial; trimming is only computed
        // when exactly one trial is exported.
        var frameConcatenationLength = _allTrials[0].FrameConcatenationLength;

        var startFrameNumber = CalculateStartFrameNumber(frameConcatenationLength);
        var numConcatenatedFrames = CalculateNumConcatenatedFrames(startFrameNumber, frameConcatenationLength);
        // -1 because the exporter is zero-indexed but our frame numbers start at one
        var startFrameIndex = startFrameNumber - 1;
        return (startFrameIndex, numConcatenatedFrames);
    }

    private async Task OnExportAdvanced()
    {
        // Export runs on the thread pool; its result is read only after the loading overlay has
        // awaited the task.
        var exportTask = Task.Run<List<(MasterBridgeTrial, Exception)>>(Export);
        await LoadingOverlayViewModel.ConditionallyLoad(exportTask, Resources.ExportingTrialS, _overlay, false);
        var exportErrors = exportTask.Result;

        if (exportErrors.Count == 0)
        {  
            // A single trial closes quietly and shows a toast named after the first word of the
            // file type, such as "CSV"; a batch closes with a popup that gives the trial count.
            if (_allTrials.Length == 1)
            {
                CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs());
                await ToastOverlayViewModel.DisplayToast(MessageState.Success, _toastOverlay, string.Format(Resources._0ExportComplete, _fileType.Split(" ").First()));
            }
            else
            {
                CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs(new PopupMessageOverlayViewModel(MessageState.Success, Resources.ExportComplete, string.Format(Resources.Exported0TrialsSuccessfully, _allTrials.Length))));
            }
        }
        else
        {
            // Lists the failed trial names for the user and logs all the collected exceptions
            // together as one AggregateException.
            var message = Resources.NotAllTrialsExportedSuccessfully + "\n" + string.Format(Resources.FailedExportingTrialS0, string.Join(", ", exportErrors.Select(pair => pair.Item1.TrialName)));
            var exc = new AggregateException(message, exportErrors.Select(pair => pair.Item2));
            _logger.LogError(exc, "Error during advanced export");
            CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs(new PopupMessageOverlayViewModel(MessageState.Error, Resources.ExportError, message)));
        }
    }
    private int _maxFrameNumber;
    private async Task<List<(MasterBridgeTrial, Exception)>> Export()
    {
        var _bridge = MasterBridge.Instance;
        var settingsManager = _bridge.SettingsManager;

        // The chosen folder becomes the new default, and settings are saved only when it actually
        // changed.
        if (_selectedPath != settingsManager.Settings.ExportDefaultFolderPath)
        {
            settingsManager.Settings.ExportDefaultFolderPath = _selectedPath;
            settingsManager.SaveSettings();
        }
        if (_saveChanges != null)
        {
            // The save callback runs on the UI dispatcher; on success the trials are fetched again
            // so the export sees the saved data, which relies on _allTrialId being in the same
            // order as _allTrials.
            if (await Application.Current.Dispatcher.Invoke(async() => await _saveChanges()))
            {
                for (int i = 0; i < _allTrialId.Length; i++)
                {
                    _allTrials[i] = await _trialExportService.GetTrialFromId(_allTrialId[i]);
                }
            }
        }
        var (startFrameIndex, numConcatenatedFrames) = (0, 0);
        var exportingOnlyOne = _allTrials.Length == 1;
        if (exportingOnlyOne)
        {
            // this is in case we are exporting before switching windows, because then our channels
            // won't have been added to the selected sensors list
            AdvancedSensorOptionsView.UpdateSelectedChannels();
            (startFrameIndex, numConcatenatedFrames) = GetTrimmingConstraints(_allTrials[0]);
        }
        var exportErrors = new List<(MasterBridgeTrial, Exception)>();

        // EVRELIX writes one file for all trial IDs, named after the first trial; exceptions here
        // are not collected per trial but escape Export.
        if (_fileType == "EVRELIX (*.EVRELIX)")
        {
            var extension = "evrelix";
            var exportpath = GetFileName(_selectedPath, _allTrials[0].TrialName, "." + extension);
            TrialProcessor? exportProcessor;
            // we need to create a new file if it's trimmed or we're syncing sampling rates
            var needsTrimmedFile = exportingOnlyOne || _isSyncSamplingRates;
            if (needsTrimmedFile)
            {
                exportProcessor = new TrialProcessor(removeUndisplayedChannels: true, changeTimeStampsOnTrim: false, resampleVariableChannels: false);
                if (exportingOnlyOne)
                {
                    // in batch mode we can't set these constraints because we aren't sure they'd be valid for
                    // arbitrary trials, and also we're trimming after changing the sampling rate
                    exportProcessor.SetUp(startFrameIndex, numConcatenatedFrames, _selectedSensors!, _isSyncSamplingRates);
                }
                else
                {
                    // in batch mode we'll already have specified any sensors we need to specify; however,
                    // we still need to specify this constraint to change the sampling rate
                    exportProcessor.ResampleInputConfig = _isSyncSamplingRates;
                }
                await _trialExportService.ExportTrialAsDotEvrelixAsync(exportpath, exportProcessor, [.. _allTrialId]);
            }
            else // we don't need trimmed file so we'll use the faster export
            {
                await _trialExportService.ExportTrialAsDotEvrelixAsync(exportpath, [.. _allTrialId]);
            }
            // Review is possible only for a single trial: the exported file is imported again and
            // loaded on the UI thread.
            if (_reviewOnExport && exportingOnlyOne){
                // open trial
                var load = await _trialExportService.ImportTrialAsync(exportpath);
                await Application.Current.Dispatcher.Invoke(async() => await _loadTrial!(load));
            }
        }
        else
        {
            Exporter useExporter;
            switch (_fileType)
            {
                case "CSV (*.CSV)":
                    useExporter = new CsvExporter(_includeTimeSeries, csvExcel: false);
                    break;
                case "CSV Excel (*.CSV)":
                    useExporter = new CsvExporter(_includeTimeSeries, csvExcel: true);
                    break;
                case "C3D (*.C3D)":
                    useExporter = new C3dExporter();
                    break;
                case "HPF (*.HPF)":
                    useExporter = new HpfExporter();
                    break;
                default:
                    // An unknown type string escapes Export as an exception instead of being
                    // recorded per trial.
                    throw new ArgumentException("Invalid file type selected for export");
            }

            var extension = useExporter.GetExtension();
            // A single trial gets the trimming range and sensor selection; a batch only gets
            // resampling, and only when sync is on.
            if (exportingOnlyOne)
                useExporter.SetUp(startFrameIndex, numConcatenatedFrames, _selectedSensors!, _isSyncSamplingRates);
            else if (_isSyncSamplingRates) // in a batch export, we don't want to trim, but we still might want to change the sampling rate
                useExporter.ResampleInputConfig = true;
            // The same exporter instance serves every trial, and each failure is recorded so the
            // remaining trials still export.
            foreach (var trial in _allTrials)
            {
                try
                {
                    var exportpath = GetFileName(_selectedPath, trial.TrialName, "." + useExporter.GetExtension());
                    await _trialExportService.ExportTrial(exportpath, useExporter, trial);
                }
                catch (Exception e)
                {
                    exportErrors.Add((trial, e));
                }
            }
        }
        // The trials are disposed here on both success and partial failure; the caller then only
        // reads the error list.
        Dispose();
        return exportErrors;
    }

    /// <summary>
    /// Disposes every trial held by this view model; Export, HandleExportException and OnClose all
    /// call it, so trials may be disposed more than once.
    /// </summary>
    public void Dispose()
    {
        foreach (var trial in _allTrials)
        {
            trial.Dispose();
        }
    }
    public void Load()
    {
    }

    /// <summary>
    /// Closing without exporting also releases the trials before the overlay is asked to close.
    /// </summary>
    public void OnClose(object arg)
    {
        Dispose();
        CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs());
    }
}
