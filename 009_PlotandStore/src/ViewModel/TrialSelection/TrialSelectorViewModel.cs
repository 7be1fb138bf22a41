/*
 * Backs a paged trial grid. The fetch-page and summary commands set each request's Result to a
 * task from TrialSelectorService, and the trial filter is passed to the page fetch. Reloads are
 * announced through the ReloadTrials event, which is raised when the service asks for a reload,
 * when filter parameters change, or after a confirmed delete. The selection picks the overview:
 * none gives null, one gives a single-trial view, and more give a multi-trial view. Each view gets
 * a delete command that asks for confirmation, deletes under a loading overlay, reports the
 * outcome, and reloads.
 */
using IxdaVik.BaseClasses;
using IxdaVik.MVVM.Overlay;
using IxdaVik.Resources;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Xpf;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Model.TrialSelection;
using Plot_and_Store.Properties;
using Plot_and_Store.Service;
using Plot_and_Store.Service.TrialMetaData;
using Plot_and_Store.Service.TrialSelection;
using Plot_and_Store.Utility.Factories;
using Plot_and_Store.Utility.Filters.TrialSelection;
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.TrialSelection.Overview;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Plot_and_Store.ViewModel.TrialSelection;

public class TrialSelectorViewModel : PropertyChangedBase {
    #region Fields
    private readonly ILogger<TrialSelectorViewModel> _logger;
    private readonly TrialSelectorService _service;
    private readonly DeleteTrialService _deleteTrialService;
    private readonly OverlayViewModel _overlay;
    private readonly TrialSelectorDependencyFactory _dependencyFactory;
    private int _pageSize;
    private TrialDto _selectedTrial;
    private IEnumerable<TrialDto> _selectedTrials;

    #endregion
    #region Events
    public event EventHandler ReloadTrials;

    #endregion

    #region Methods
    public TrialSelectorViewModel(ILogger<TrialSelectorViewModel> logger, TrialSelectorService service,
            DeleteTrialService deleteTrialService, OverlayViewModel overlay, TrialSelectorDependencyFactory dependencyFactory,
            TrialFilter filter) {
        _logger = logger;
        _service = service;
        _deleteTrialService = deleteTrialService;
        _overlay = overlay;
        _dependencyFactory = dependencyFactory;
        Filter = filter;

        // Subscribe to Reload Trials event
        WeakEventManager<TrialSelectorService, EventArgs>.AddHandler(service, nameof(service.ReloadTrials), OnReloadTrials);

        // Subscribe to FilterParametersChanged event
        Filter.FilterParametersChanged += OnFilterParametersChanged;

        // Starts at the second entry of PageSizes, which is 50.
        PageSize = PageSizes.ElementAt(1);

        FetchPageCommand = new DelegateCommand<FetchPageAsyncArgs>(OnFetchPage);
        GetTotalSummariesCommand = new DelegateCommand<GetSummariesAsyncArgs>(OnGetTotalSummaries);
    }

    private async void OnDeleteTrial(IEnumerable<TrialDto> trials) {
        // Show Confirmation Screen
        string message = trials.Skip(1).Any() ? Resources.DeleteTrialOverlayViewModel_AreYouSureYouWantToDeleteTheseTrials
                                            : Resources.DeleteTrialOverlayViewModel_AreYouSureYouWantToDeleteThisTrial;
        MessageBoxResult dialogResult =
                CustomMessageBox.Show(Resources.DeleteTrials, message, MessageBoxButton.YesNo,
                        trials.Select(t => t.Name));

        if (dialogResult == MessageBoxResult.Yes) {
            // Delete trials
            try {
                await LoadingOverlayViewModel.ConditionallyLoad(_deleteTrialService.DeleteTrialAsync(trials), Resources.DeletingTrials, _overlay, false);
                _overlay.Show(new PopupMessageOverlayViewModel(MessageState.Success, Resources.DeletionSuccessful,
                         Resources.TrialsSuccessfullyDeleted));
            } catch (Exception e) {
                _logger.LogError(e, "Error deleting trials {@trials}", trials);
                _overlay.Show(new PopupMessageOverlayViewModel(MessageState.Error, Resources.ErrorDeleting,
                        e.Message));
            }

            // Reloads after a confirmed delete, whether it succeeded or failed.
            ReloadContent();
        }
    }

    private void OnOverlayCloseRequested(object sender, IxdaVik.MVVM.EventArguments.OverlayCloseRequestedEventArgs e) {
        (sender as IOverlayContent).CloseRequested -= OnOverlayCloseRequested;
    }

    private void OnFilterParametersChanged(object sender, EventArgs e) {
        // ResetPageIndex never changes from 0, so raising it makes the grid re-read 0 and go back
        // to the first page before reloading.
        RaisePropertyChanged(nameof(ResetPageIndex));
        ReloadContent();
    }

    private void OnReloadTrials(object sender, EventArgs e) {
        ReloadContent();
    }

    private void OnFetchPage(FetchPageAsyncArgs args) {
        // The grid awaits this task for the page data.
        args.Result = _service.GetTrialsAsync(args, Filter);
    }

    private void OnGetTotalSummaries(GetSummariesAsyncArgs args) {
        args.Result = _service.GetSummariesAsync(args);
    }

    public void ReloadContent() {
        ReloadTrials?.Invoke(this, EventArgs.Empty);
    }

    #endregion

    #region Properties
    /// <summary>
    /// The order matters because the constructor picks the second entry as the default.
    /// </summary>
    public IEnumerable<int> PageSizes { get; } = [25, 50, 100, 500];
    public int PageSize {
        get => _pageSize;
        set => SetProperty(ref _pageSize, value);
    }

    public int ResetPageIndex { get; }

    /// <summary>
    /// Builds a new overview view model on each read. The SelectedTrials setter raises this
    /// property when the selection changes.
    /// </summary>
    public ITrialOverview TrialOverviewContent {
        get {
            if (SelectedTrials == null || SelectedTrials.Count() == 0) return null;

            // The lambda reads SelectedTrials when it runs, not when it is created.
            IxdaVik.Commands.DelegateCommand deleteTrialCommand = new(o => OnDeleteTrial(SelectedTrials));

            // With one trial, SelectedTrial holds that trial, because the SelectedTrials setter
            // sets it first.
            return SelectedTrials.Count() == 1
                    ? _dependencyFactory.GetSingleSelectedTrialViewModel(SelectedTrial, deleteTrialCommand)
                    : _dependencyFactory.GetMultiSelectedTrialViewModel(SelectedTrials, deleteTrialCommand);
        }
    }

    public TrialDto SelectedTrial {
        get => _selectedTrial;
        set {
            SetProperty(ref _selectedTrial, value);
        }
    }

    /// <summary>
    /// Reference to selected items in the grid view
    /// </summary>
    public IEnumerable<TrialDto> SelectedTrials {
        get { return _selectedTrials; }
        set {
            if (SetProperty(ref _selectedTrials, value)) {
                // If there is only 1 trial, properly update other properties
                SelectedTrial = SelectedTrials?.FirstOrDefault();

                RaisePropertyChanged(nameof(TrialOverviewContent));
            }
        }
    }

    public DelegateCommand<FetchPageAsyncArgs> FetchPageCommand { get; }
    public DelegateCommand<GetSummariesAsyncArgs> GetTotalSummariesCommand { get; }

    public TrialFilter Filter { get; }

    #endregion
}
