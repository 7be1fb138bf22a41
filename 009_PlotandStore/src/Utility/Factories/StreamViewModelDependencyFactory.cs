/*
 * Builds the StaticReviewViewModel for one stored trial from services held across calls. The toast
 * and main overlays, static review service, database context factory and repository manager are
 * captured at construction and shared by every review view. The trial id, settings controls,
 * stream factory, button text and export service come from each call. Each review view also gets
 * its own StaticReviewViewModelDependencyFactory for its export and signal transform screens.
 */
using Evrelix.FileManager.RepoManagement;
using SolmeLix.Contracts;
using SolmeLix.DataSources;
using EldaDex.Models;
using EldaDex.Utility;
using IxdaVik.MVVM.Overlay;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Service.Export;
using Plot_and_Store.Service.Streaming;
using Plot_and_Store.ViewModel.Export;
using Plot_and_Store.ViewModel.Plots;
using Plot_and_Store.ViewModel.Plots.TrialSettingsControls;
using Signals;
using Plot_and_Store.Utility.Logging;
using Plot_and_Store.ViewModel.SignalTransform;
using Evrelix.FileManager.FileManagement.Context;

namespace Plot_and_Store.Utility.Factories
{
    public class StreamViewModelDependencyFactory
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly OverlayViewModel _toastOverlayViewModel;
        private readonly OverlayViewModel _overlayViewModel;
        private readonly StaticReviewService _staticReviewService;
        private readonly IDbContextFactory<Evrelix.FileManager.FileManagement.Context.FileManagementContext> _contextFactory;
        private readonly RepositoryManager _repoManager;

        public StreamViewModelDependencyFactory(ILoggerFactory loggerFactory, OverlayViewModel toastOverlayViewModel, OverlayViewModel overlayViewModel, StaticReviewService staticReviewService, IDbContextFactory<FileManagementContext> contextFactory, RepositoryManager repoManager)
        {
            _loggerFactory = loggerFactory;
            _toastOverlayViewModel = toastOverlayViewModel;
            _overlayViewModel = overlayViewModel;
            _staticReviewService = staticReviewService;
            _contextFactory = contextFactory;
            _repoManager = repoManager;
        }

        public StaticReviewViewModel GetStaticReviewViewModel(int trialId, ITrialSettingsControls trialSettingsControls, IStreamViewModelFactory streamViewModelFactory, string streamButtonContent, TrialExportService trialExportService)
        {
            var staticReviewViewModelLogger = _loggerFactory.CreateLogger<StaticReviewViewModel>();
            // A new dependency factory is built per call from this factory's logger factory,
            // context factory, toast overlay and repository manager, so review views share those
            // services but not the factory instance.
            var staticReviewViewModelDependencyFactory = new StaticReviewViewModelDependencyFactory(_loggerFactory, _contextFactory, _toastOverlayViewModel, _repoManager);

            return new StaticReviewViewModel(staticReviewViewModelLogger, _toastOverlayViewModel, _overlayViewModel, _staticReviewService, trialSettingsControls, trialId, streamViewModelFactory, streamButtonContent, trialExportService, staticReviewViewModelDependencyFactory);
        }


    }
}
