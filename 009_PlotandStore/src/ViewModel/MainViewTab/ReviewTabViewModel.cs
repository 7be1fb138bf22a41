/*
 * Review tab, where the user picks stored trials and then reviews, re-streams, exports, tags or
 * analyses them. The commands re-query whether they can run when the trial selection changes, when
 * CanRunSimStream on the application state changes, or when the streaming service is replaced.
 * Review and re-stream pass a new view model to the content manager, which swaps the main content.
 * Export, tag editing and import open overlays, and tag editing and import reload the trial list
 * when their overlays close. The analytics window holds one loaded trial in _analyticsTrial, from
 * the first click until its close event saves and releases that trial's file writers.
 */
using SolmeLix.Utils;
using IxdaVik.Commands;
using IxdaVik.Extensions;
using IxdaVik.MVVM;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Model.TrialSelection;
using Plot_and_Store.Properties;
using Plot_and_Store.Service;
using Plot_and_Store.Service.Analytics;
using Plot_and_Store.Service.Export;
using Plot_and_Store.Service.ReviewTab;
using Plot_and_Store.Utility.Factories;
using Plot_and_Store.ViewModel.Export;
using Plot_and_Store.ViewModel.Import;
using Plot_and_Store.ViewModel.MainViewTab.Abstract;
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.Plots;
using Plot_and_Store.ViewModel.TrialSelection;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows;
using System.Threading.Tasks;
using IxdaVik.MVVM.EventArguments;

namespace Plot_and_Store.ViewModel.MainViewTab
{
    /// <summary>
    /// Model View ViewModel (MVVM) of the Review sub tab
    /// </summary>
    public class ReviewTabViewModel : MainViewTabViewModel
    {
        private readonly ILogger<ReviewTabViewModel> _logger;
        private readonly ApplicationStateViewModel _applicationState;
        private readonly OverlayViewModel _overlay;
        private readonly ReviewTabDependencyFactory _dependencyFactory;
        private readonly IContentManager _contentManager;
        private readonly TrialExportService _trialExportService;
        /// <summary>
        /// These are kept as their concrete command types so that InvokeCanExecuteChanged can be
        /// called on them; the view sees them only as ICommand.
        /// </summary>
        private readonly DelegateCommand _reviewTrialCommand;
        private readonly DelegateCommand _restreamTrialCommand;
        private readonly AsyncCommand _exportTrialsCommand;
        private readonly AnalyticsWindowService _analyticsWindowService;
        private readonly DelegateCommand _openAnalyticsWindowCommand;
        /// <summary>
        /// The trial shown in the analytics window; null while no window is open.
        /// </summary>
        private EldaDex.FileManagement.WritingContexts.StaticReviewTrialStorage _analyticsTrial;

        private string _reviewButtonToolTip;
        private string _restreamButtonToolTip;
        private IReviewTabStreamingService _streamingService;
        public IReviewTabStreamingService StreamingService
        {
            get => _streamingService;
            set
            {
                // Only an actual change makes the restream command re-query CanRestreamTrial. That
                // call goes through the dispatcher because MainTabsViewModel assigns this property
                // from a pipeline start that can run on a worker task.
                if (SetPropertyQuiet(ref _streamingService, value))
                {
                    Application.Current.Dispatcher.Invoke(() => { _restreamTrialCommand?.InvokeCanExecuteChanged(); });
                }
            }
        }
        /// <summary>
        /// Check if a shpf file has been selected, if not sets the tool tip for the review button. Can be null.
        /// </summary>
        public string ReviewButtonToolTip
        {
            get => _reviewButtonToolTip;
            // Also set by OnTrialSelectorPropertyChanged: it holds a message while more than one
            // trial is selected and null otherwise.
            set => SetProperty(ref _reviewButtonToolTip, value);
        }

        /// <summary>
        /// Check if an re-streaming is enabled, if not sets the tool tip for restream button. Can be null.
        /// </summary>
        public string RestreamButtonToolTip
        {
            get => _restreamButtonToolTip;
            // Written as a side effect each time CanRestreamTrial is queried, so it always
            // reflects the latest check.
            private set => SetProperty(ref _restreamButtonToolTip, value);
        }
        public TrialSelectorViewModel TrialSelector { get; }
        public ImportDropDownButtonViewModel ImportDropDownButton { get; }
        public ExportDropDownButtonViewModel ExportDropDownButton { get; }
        public ICommand ReviewTrialCommand => _reviewTrialCommand;
        public ICommand RestreamTrialCommand => _restreamTrialCommand;
        public ICommand EditTagsCommand { get; }
        public ICommand OpenAnalyticsWindow => _openAnalyticsWindowCommand;

        /// <summary>
        /// Initializes all the properties and variables in this view model
        /// </summary>
        /// <param name="logger">The interface for the logging instance</param>
        /// <param name="applicationState">Whether the session is secured</param>
        /// <param name="streamingService">Service that provides path retrieval and streaming state management</param>
        /// <param name="trialSelector">The view model representing the trial selection view</param>
        /// <param name="overlay">The view model representing the overlay view property</param>
        /// <param name="dependencyFactory">Factory for creating the context view model and other required dependencies</param>
        /// <param name="contentManager">The content manager for this review tab</param>
        /// <param name="importDropDownButton">The view model represnting the import drop down button view</param>
        /// <param name="trialExportService">Service defining methods that access the Center Point SDK</param>
        public ReviewTabViewModel(
            ILogger<ReviewTabViewModel> logger,
            ApplicationStateViewModel applicationState,
            IReviewTabStreamingService streamingService,
            TrialSelectorViewModel trialSelector,
            OverlayViewModel overlay,
            ReviewTabDependencyFactory dependencyFactory,
            IContentManager contentManager,
            ImportDropDownButtonViewModel importDropDownButton,
            TrialExportService trialExportService)
            : base(Resources.Review)
        {
            _dependencyFactory = dependencyFactory;
            _logger = logger;
            _applicationState = applicationState;
            _applicationState.PropertyChanged += OnApplicationStatePropertyChanged;
            // Created before ExportDropDownButton, which is built around this command; failures in
            // OnExportTrials go to HandleExportException.
            _exportTrialsCommand = new AsyncCommand(OnExportTrials, CanExportTrials, HandleExportException);
            _overlay = overlay;
            _contentManager = contentManager;

            ImportDropDownButton = importDropDownButton;
            ExportDropDownButton = dependencyFactory.CreateExportDropDownButton(_exportTrialsCommand);
            _trialExportService = trialExportService;
            // Subscribed through the WPF weak event manager, so this subscription does not keep
            // the tab alive. The string must match the event's name on
            // ImportDropDownButtonViewModel.
            WeakEventManager<ImportDropDownButtonViewModel, EventArgs>.AddHandler(importDropDownButton, "ChildOverlayCloseRequested", OnImportButtonChildOverlayCloseRequested);

            // Setup commands
            _reviewTrialCommand = new DelegateCommand(OnReviewTrial, CanReviewTrial);
            _restreamTrialCommand = new DelegateCommand(OnRestreamTrial, CanRestreamTrial);
            EditTagsCommand = new DelegateCommand(OnEditTags);
            // Reuses CanReviewTrial, so analytics is enabled only when exactly one trial is
            // selected.
            _openAnalyticsWindowCommand = new DelegateCommand(OnOpenAnalyticsWindow, CanReviewTrial);
            _analyticsWindowService = new AnalyticsWindowService();
            _analyticsWindowService.OnAnalyticsWindowClose += OnAnalyticsWindowClose;
            // Assigned through the property after _restreamTrialCommand exists, so the setter's
            // re-query reaches the command.
            StreamingService = streamingService;

            TrialSelector = trialSelector;
            // Subscribed last, once every command the handler re-queries has been created.
            TrialSelector.PropertyChanged += OnTrialSelectorPropertyChanged;
        }

        /// <summary>
        /// Given to the export command to handle its exceptions: the failure is logged and an error
        /// popup is shown.
        /// </summary>
        private void HandleExportException(Exception exception)
        {
            _logger.LogWarning(exception, "Could not export file");
            _overlay.Show(new PopupMessageOverlayViewModel(
                MessageState.Error,
                Resources.ExportError,
                Resources.CouldNotExportFile)
            );
        }

        /// <summary>
        /// Reloads the trial list before the base refresh; MainTabsViewModel.OnLoaded calls this
        /// when this tab is the selected one.
        /// </summary>
        public override void RefreshContent()
        {
            TrialSelector.ReloadContent();
            base.RefreshContent();
        }

        public void PlotShpfFile(string shpfFilePath)
        {
        }

        /// <summary>
        /// Requires both a current trial and a selection of exactly one; two selected trials with
        /// one of them current still gives false.
        /// </summary>
        private bool IsSingleShpfFileSelected()
        {
            return TrialSelector.SelectedTrial != null
                && TrialSelector.SelectedTrials.Count() == 1;
        }

        /// <summary>
        /// Any non-empty selection enables export, for example three trials.
        /// </summary>
        private bool CanExportTrials()
        {
            return TrialSelector.SelectedTrials != null
                && TrialSelector.SelectedTrials.Any();
        }

        private bool CanReviewTrial(object commandParameter)
        {
            return IsSingleShpfFileSelected();
        }

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure, so the tooltip names only
        /// the first reason. An empty selection disables the command without a tooltip, while the
        /// other failures each set one.
        /// </summary>
        private bool CanRestreamTrial(object commandParameter)
        {
            RestreamButtonToolTip = null;
            if (!StreamingService.CanStreamData)
            {
                RestreamButtonToolTip = Resources.CannotPerformASimulatedStreamWithoutATrignoBaseStationOrTrignoLiteConnected;
                return false;
            }
            if(!_applicationState.CanRunSimStream)
            {
                RestreamButtonToolTip = Resources.CannotPerformASimulatedStreamWhenPerformingAScanOrAddingNewSensors;
                return false;
            }
            if (TrialSelector.SelectedTrials.Count() == 0)
            {
                return false;
            }
            if (!IsSingleShpfFileSelected())
            {
                RestreamButtonToolTip = Resources.CannotPerformASimulatedStreamWithMultipleTrialsSelected;
                return false;
            }
            // A trial is treated as having no data when CollectionLengthDouble is zero or
            // negative, for example 0.0.
            if (TrialSelector.SelectedTrial.CollectionLengthDouble <= 0)
            {
                RestreamButtonToolTip = Resources.CannotPerformASimulatedStreamOfATrialWithNoData;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The export view model receives the selected trials and a callback that opens a review by
        /// trial id. The callback reads its data-length flag from TrialSelector.SelectedTrial at
        /// the moment it runs.
        /// </summary>
        private async Task OnExportTrials()
        {
            var exportViewModel = await _dependencyFactory.CreateExportWindowViewModelAsync(
                _trialExportService,
                _overlay,
                TrialSelector.SelectedTrials,
                (int trialId) => Task.Run(() => OnReviewTrial(trialId, TrialSelector.SelectedTrial.CollectionLengthDouble > 0))
            );

            _overlay.Show(exportViewModel);
        }

        /// <summary>
        /// Runs on a worker task. If fetching or showing the overlay fails, ExecuteSafeAsync's
        /// handler logs the failure and shows an error popup. The close subscription reloads the
        /// trial list so that tag edits appear.
        /// </summary>
        private void OnEditTags(object obj)
        {
            Task.Run(async () =>
            {
                var tagsCRUDViewModel = await _dependencyFactory.GetTagsCRUDOverlayAsync();
                tagsCRUDViewModel.CloseRequested += OnUpdateTrialsOverlayCloseRequested;
                _overlay.Show(tagsCRUDViewModel);
            }).ExecuteSafeAsync(ex =>
            {
                _logger.LogWarning(ex, "Could not open TagsCRUDViewModel");
                _overlay.Show(new PopupMessageOverlayViewModel(
                    MessageState.Error,
                    Resources.EditTagsError,
                    Resources.CouldNotEditTags
                ));
            });
        }

        /// <summary>
        /// The command form reviews the current SelectedTrial, which CanReviewTrial guarantees is
        /// the only selected trial.
        /// </summary>
        private void OnReviewTrial(object commandParameter)
        {
            OnReviewTrial(TrialSelector.SelectedTrial.TrialId,
                TrialSelector.SelectedTrial.CollectionLengthDouble > 0);
        }

        /// <summary>
        /// collectionLength is a flag, not a length. A simulated-stream review is built only when
        /// the service can stream and the flag is true, so a trial of length 0 always gets the
        /// plain static review.
        /// </summary>
        private void OnReviewTrial(int selectedTrialId, bool collectionLength)
        {
            StaticReviewViewModel reviewViewModel;
            if (StreamingService.CanStreamData && collectionLength)
            {
                IStreamViewModelFactory factory = StreamingService.GetSimulatedStreamViewModelFactory(selectedTrialId);
                reviewViewModel = _dependencyFactory.GetStaticReviewViewModel(selectedTrialId, factory, _trialExportService);
            } else
            {
                reviewViewModel = _dependencyFactory.GetStaticReviewViewModel(selectedTrialId);
            }
            _contentManager.ShowContent(reviewViewModel);
        }

        /// <summary>
        /// Goes straight to the stream view for the selected trial; CanRestreamTrial has already
        /// required streaming support, exactly one trial and a positive length.
        /// </summary>
        private void OnRestreamTrial(object commandParameter)
        {
            int streamedTrial = TrialSelector.SelectedTrial.TrialId;
            var factory = StreamingService.GetSimulatedStreamViewModelFactory(streamedTrial);
            _contentManager.ShowContent(factory.GetStreamViewModel());
        }

        /// <summary>
        /// Loads the one selected trial and opens the analytics window on it, as static review
        /// does. An open window is only focused and no trial is loaded for it; only a trial the
        /// window takes has its files prepared, as static review's context does, without the plotter.
        /// </summary>
        private async void OnOpenAnalyticsWindow(object commandParameter)
        {
            try
            {
                // The trial is loaded only if none is held when the click starts. The await lets
                // another click run in the meantime, which is why _analyticsTrial is checked again
                // below.
                var trial = _analyticsTrial == null ? await _dependencyFactory.GetTrialStorageAsync(TrialSelector.SelectedTrial.TrialId) : null;
                if (_analyticsTrial == null)
                {
                    // Only the trial that becomes _analyticsTrial gets its writers configured and
                    // opened, so a discarded load never opens writers.
                    trial.GenericFileCollection.ConfigureWriters(SolmeLix.Bridge.MasterBridge.Instance.FileUtility);
                    trial.GenericFileCollection.GetFileWriterCollection().Open();
                    trial.GenericFileCollection.InitializePlotConfig(trial.Trial);
                    trial.GenericFileCollection.InitializeFromTrial(trial.Trial);
                    _analyticsTrial = trial;
                }
                else
                {
                    // Another click's load finished first, so this one's trial is not used.
                    trial?.Trial.Dispose();
                }
                // Runs on every click that does not fail, whether the trial was loaded by this
                // click or already held.
                _analyticsWindowService.Open(_analyticsTrial);
            }
            catch (Exception e)
            {
                // Catches failures in loading, preparing or opening; if the failure comes before
                // the assignment above, _analyticsTrial keeps its earlier value.
                _logger.LogWarning(e, "Could not load analytics");
                _overlay.Show(new PopupMessageOverlayViewModel(
                    MessageState.Error, Resources.CouldNotOpenAnalytics, Resources.TheTrialInformationWasNotLoaded));
            }
        }

        /// <summary>
        /// Saves, closes and disposes the trial's file writers and disposes the trial, as static
        /// review does on exit; a read-only trial is not saved.
        /// </summary>
        private void OnAnalyticsWindowClose(object sender, EventArgs e)
        {
            // Relies on OnOpenAnalyticsWindow having set _analyticsTrial before the window could
            // raise its close event.
            var writers = _analyticsTrial.GenericFileCollection.GetFileWriterCollection();
            if (_analyticsTrial.GenericFileCollection.JsonUpToDate) writers.Save();
            writers.Close();
            writers.Dispose();
            _analyticsTrial.Trial.Dispose();
            // Clearing the field makes the next analytics click load and prepare a fresh trial.
            _analyticsTrial = null;
        }

        private void OnApplicationStatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only CanRunSimStream is acted on, and only the restream command is re-queried,
            // because it is the only command whose check reads the application state.
            if (e.PropertyName == nameof(ApplicationStateViewModel.CanRunSimStream))
            {
                _restreamTrialCommand?.InvokeCanExecuteChanged();
            }
        }

        /// <summary>
        /// Unsubscribes itself so that each tags overlay triggers a single reload; the sender is
        /// the overlay that OnEditTags showed.
        /// </summary>
        private void OnUpdateTrialsOverlayCloseRequested(object sender, OverlayCloseRequestedEventArgs e)
        {
            ((IOverlayContent)sender).CloseRequested -= OnUpdateTrialsOverlayCloseRequested;
            TrialSelector.ReloadContent();
        }

        private void OnImportButtonChildOverlayCloseRequested(object sender, System.EventArgs e)
        {
            TrialSelector.ReloadContent();
        }

        private void OnTrialSelectorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Either property name re-queries the same four commands, because they all depend on
            // the selection.
            if (e.PropertyName.Equals("SelectedTrials") ||
                e.PropertyName.Equals("SelectedTrial"))
            {
                // The message appears only for two or more selected trials; a selection of none or
                // one clears it to null.
                ReviewButtonToolTip = TrialSelector.SelectedTrials.Count() > 1 ? Resources.CannotReviewMultipleFilesAtOneTime : null;
                _reviewTrialCommand?.InvokeCanExecuteChanged();
                _exportTrialsCommand?.InvokeCanExecuteChanged();
                _restreamTrialCommand?.InvokeCanExecuteChanged();
                _openAnalyticsWindowCommand?.InvokeCanExecuteChanged();
            }
        }
    }
}
