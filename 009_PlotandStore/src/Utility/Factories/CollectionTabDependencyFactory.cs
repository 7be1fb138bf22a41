/*
 * Holds the shared services a data collection tab needs and builds its streaming services and view
 * models from them. Callers get the tab's pieces in this order: a DataCollectionService and a
 * PreviewStreamingService from the two service getters, then a DataCollectionViewModelFactory
 * built from trial settings and the collection service, and last the PreviewStreamViewModel, which
 * takes the preview service, the same trial settings and that factory. Each getter returns a new
 * instance, and every object built receives the same injected services.
 */
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.RepoManagement;
using EldaDex.API;
using EldaDex.Plotter;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Service.Export;
using Plot_and_Store.Service.Streaming;
using Plot_and_Store.ViewModel.MainViewTab.TrialSettings;
using Plot_and_Store.ViewModel.Plots;

namespace Plot_and_Store.Utility.Factories;
public class CollectionTabDependencyFactory
{
    private readonly ILoggerFactory _loggerFactory;
    /// <summary>
    /// Two OverlayViewModel instances arrive here, and only the constructor's parameter order
    /// decides which one is the toast overlay. Swapping the arguments at the call site would swap
    /// their roles without any compile error.
    /// </summary>
    private readonly OverlayViewModel _toastOverlay;
    private readonly OverlayViewModel _overlay;
    private readonly RepositoryManager _repoManager;
    private readonly IDynamicDbContextFactory<FileManagementContext> _contextFactory;
    private readonly ApiPipelineBridge _apiBridge;
    private readonly StaticReviewService _staticReviewService;
    private readonly PlotterBridge _plotter;
    private readonly TrialExportService _trialExportService;

    public CollectionTabDependencyFactory(
        ILoggerFactory loggerFactory,
        OverlayViewModel toastOverlay,
        OverlayViewModel overlay,
        RepositoryManager repoManager,
        IDynamicDbContextFactory<FileManagementContext> contextFactory,
        ApiPipelineBridge apiBridge,
        StaticReviewService staticReviewService,
        PlotterBridge plotter,
        TrialExportService trialExportService)
    {
        _loggerFactory = loggerFactory;
        _toastOverlay = toastOverlay;
        _overlay = overlay;
        _repoManager = repoManager;
        _contextFactory = contextFactory;
        _apiBridge = apiBridge;
        _staticReviewService = staticReviewService;
        _plotter = plotter;
        _trialExportService = trialExportService;
    }

    public DataCollectionViewModelFactory GetStreamViewModelFactory(TrialSettingsViewModel trialSettings, DataCollectionService service)
    {
        return new(
            _loggerFactory,
            _toastOverlay,
            _overlay,
            trialSettings,
            service,
            _staticReviewService,
            _trialExportService,
            _contextFactory,
            _repoManager);
    }

    public PreviewStreamViewModel GetPreviewStreamViewModel(PreviewStreamingService service, TrialSettingsViewModel trialSettings, DataCollectionViewModelFactory streamViewModelFactory)
    {
        return new(
            _loggerFactory.CreateLogger<PreviewStreamViewModel>(),
            _overlay,
            service,
            trialSettings,
            streamViewModelFactory);
    }

    public DataCollectionService GetDataColletionStreamingService()
    {
        // The collection service gets repository and database-context access as well as the API
        // bridge and plotter. The preview service built below gets only the bridge and the
        // plotter.
        return new(_apiBridge, _repoManager, _contextFactory, _plotter);
    }

    public PreviewStreamingService GetPreviewStreamingService()
    {
        return new(_apiBridge, _plotter);
    }
}
