/*
 * Builds the simulated-stream view for data collection. It implements IStreamViewModelFactory and
 * passes itself into each view model it creates, so that view holds a factory able to produce
 * another stream view. The constructor folds the logger factory, overlays, static review service,
 * database context factory and repository manager into one StreamViewModelDependencyFactory. Every
 * view model this instance returns shares that dependency factory.
 */
using SolmeLix.DataSources;
using IxdaVik.MVVM;
using IxdaVik.MVVM.Overlay;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Service.Export;
using Plot_and_Store.Service.Streaming;
using Plot_and_Store.ViewModel.Plots;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.RepoManagement;

namespace Plot_and_Store.Utility.Factories
{
    public class SimulatedStreamViewModelFactory : IStreamViewModelFactory
    {
        private readonly StreamViewModelDependencyFactory _streamViewModelDependencyFactory;
        private readonly ILoggerFactory _loggerFactory;
        private readonly OverlayViewModel _toastOverlay;
        private readonly OverlayViewModel _overlay;
        private readonly SimulatedStreamingService _streamingService;
        private readonly TrialExportService _trialExportService;

        public SimulatedStreamViewModelFactory(ILoggerFactory loggerFactory, OverlayViewModel toastOverlay, OverlayViewModel overlay, SimulatedStreamingService streamingService, StaticReviewService staticReviewService, TrialExportService trialExportService, IDbContextFactory<FileManagementContext> contextFactory, RepositoryManager repoManager)
        {
            // The static review service, context factory and repository manager are kept only
            // inside this dependency factory, not in fields of their own.
            _streamViewModelDependencyFactory = new StreamViewModelDependencyFactory(loggerFactory, toastOverlay, overlay, staticReviewService, contextFactory, repoManager);
            _loggerFactory = loggerFactory;
            _overlay = overlay;
            _streamingService = streamingService;
            _trialExportService = trialExportService;
        }

        public IContent GetStreamViewModel()
        {
            // The logger is typed for DataCollectionViewModel rather than
            // SimulatedStreamViewModel, so log entries are categorised under that type.
            return new SimulatedStreamViewModel(
                _loggerFactory.CreateLogger<DataCollectionViewModel>(),                
                _overlay,
                _streamViewModelDependencyFactory, 
                this, 
                _streamingService,
                _trialExportService
                );
        }
    }
}
