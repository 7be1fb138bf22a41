/*
 * Review-tab streaming service that can replay a stored trial as a simulated stream. It keeps the
 * shared services passed to its constructor. For each request it builds a
 * SimulatedStreamingService for the given trial and wraps it in a SimulatedStreamViewModelFactory,
 * together with the overlays and the review, export and storage services.
 */
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.RepoManagement;
using SolmeLix.Bridge;
using EldaDex.API;
using EldaDex.Plotter;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Service.Export;
using Plot_and_Store.Service.Streaming;
using Plot_and_Store.Utility.Factories;
using IxdaVik.MVVM.Overlay;

namespace Plot_and_Store.Service.ReviewTab;
public class StreamingReviewTabService : IReviewTabStreamingService
{
    private readonly ILoggerFactory _loggerFactory;
    private readonly OverlayViewModel _toastOverlay;
    private readonly OverlayViewModel _overlay;
    private readonly IDynamicDbContextFactory<FileManagementContext> _contextFactory;
    private readonly ApiPipelineBridge _apiBridge;
    private readonly RepositoryManager _repoManager;
    private readonly StaticReviewService _staticReviewService;
    private readonly PlotterBridge _plotter;
    private readonly TrialExportService _trialExportService;
    /// <summary>
    /// Always true here, so callers may ask this service for a simulated stream factory.
    /// </summary>
    public bool CanStreamData { get; } = true;

    public StreamingReviewTabService(ILoggerFactory loggerFactory,
        OverlayViewModel toastOverlay,
        OverlayViewModel overlay,
        IDynamicDbContextFactory<FileManagementContext> contextFactory,
        ApiPipelineBridge apiBridge,
        RepositoryManager repoManager,
        StaticReviewService staticReviewService,
        PlotterBridge plotter,
        TrialExportService trialExportService)
    {
        _loggerFactory = loggerFactory;
        _toastOverlay = toastOverlay;
        _overlay = overlay;
        _contextFactory = contextFactory;
        _apiBridge = apiBridge;
        _repoManager = repoManager;
        _staticReviewService = staticReviewService;
        _plotter = plotter;
        _trialExportService = trialExportService;
    }

    public IStreamViewModelFactory GetSimulatedStreamViewModelFactory(int trialId)
    {
        // A new service is built on every call, so each factory gets its own stream state tied to
        // one trial id, and no stream state is shared between calls.
        var service = new SimulatedStreamingService(_apiBridge, _contextFactory, _plotter, _repoManager, trialId);
        return new SimulatedStreamViewModelFactory(_loggerFactory, _toastOverlay, _overlay, service,
            _staticReviewService, _trialExportService, _contextFactory, _repoManager);
    }
}
