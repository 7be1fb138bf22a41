/*
 * Builds the live data-collection view model each time one is requested. It hands that view model
 * the overlay, trial settings, streaming service and export service given at construction. The
 * constructor also builds one StreamViewModelDependencyFactory from the logger factory, overlays,
 * static review service, context factory and repository manager, and every view model returned
 * shares that instance. The factory passes itself into each new view model, so that view model can
 * ask it for further stream view models.
 */
using EldaDex.TCU;
using IxdaVik.MVVM;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Service.Export;
using Plot_and_Store.Service.Streaming;
using Plot_and_Store.Utility.Filters;
using Plot_and_Store.ViewModel;
using Plot_and_Store.ViewModel.MainViewTab;
using Plot_and_Store.ViewModel.MainViewTab.TrialSettings;
using Plot_and_Store.ViewModel.Plots;
using Plot_and_Store.ViewModel.TrialSelection;
using Microsoft.EntityFrameworkCore;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.RepoManagement;

namespace Plot_and_Store.Utility.Factories
{
    public class DataCollectionViewModelFactory : IStreamViewModelFactory
    {
        private readonly StreamViewModelDependencyFactory _streamViewModelDependencyFactory;
        private readonly ILoggerFactory _loggerFactory;
        private readonly OverlayViewModel _toastOverlay;
        private readonly OverlayViewModel _overlay;

        private readonly TrialSettingsViewModel _trialSettings;
        private readonly TrialExportService _trialExportService;
        private readonly DataCollectionService _streamingService;

        public DataCollectionViewModelFactory(ILoggerFactory loggerFactory, OverlayViewModel toastOverlay, OverlayViewModel overlay, TrialSettingsViewModel trialSettings, DataCollectionService streamingService, StaticReviewService staticReviewService, TrialExportService trialExportService, IDbContextFactory<FileManagementContext> contextFactory, RepositoryManager repoManager)
        {
            // Built once here rather than per call, so all data-collection view models from this
            // factory share one dependency factory.
            _streamViewModelDependencyFactory = new StreamViewModelDependencyFactory(loggerFactory, toastOverlay, overlay, staticReviewService, contextFactory, repoManager);
            _trialExportService = trialExportService;
            _loggerFactory = loggerFactory;
            _overlay = overlay;
            _trialSettings = trialSettings;
            _streamingService = streamingService;
        }

        public IContent GetStreamViewModel()
        {
            // A fresh logger is created on each call, typed to the view model class for its log
            // category.
            var logger = _loggerFactory.CreateLogger<DataCollectionViewModel>();

            return new DataCollectionViewModel(logger, _overlay, _streamViewModelDependencyFactory, _trialSettings, this, _streamingService, _trialExportService);
        }
    }
}
