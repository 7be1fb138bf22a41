/*
 * Assembles the main tab view models: the collection tab, the review tab and the streaming review
 * service. It holds the application state, both overlays, the plotter bridge, the context factory,
 * the repository manager and several sub-factories supplied from outside, and passes them into new
 * services and view models on each call. The collection tab is built around an ApiPipelineBridge
 * given by the caller, from which it reads the module collection and base type. The review tab is
 * built with no bridge and a non-streaming review service. Its tag filter calls back into this
 * class for a tag manager.
 */
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.RepoManagement;
using EldaDex.API;
using EldaDex.API.Enums;
using EldaDex.TCU;
using IxdaVik.MVVM;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Service.Export;
using Plot_and_Store.Service.ReviewTab;
using Plot_and_Store.Service.Streaming;
using Plot_and_Store.Service.Tags;
using Plot_and_Store.Service.TrialMetaData;
using Plot_and_Store.Service.TrialSelection;
using Plot_and_Store.Utility.Filters;
using Plot_and_Store.Utility.Filters.TrialSelection;
using Plot_and_Store.ViewModel;
using Plot_and_Store.ViewModel.Import;
using Plot_and_Store.ViewModel.MainViewTab;
using Plot_and_Store.ViewModel.MainViewTab.TrialSettings;
using Plot_and_Store.ViewModel.Tags;
using Plot_and_Store.ViewModel.TrialSelection;

namespace Plot_and_Store.Utility.Factories
{
    public class MainTabsDependencyFactory : IMainTabsDependencyFactory
    {
        private readonly ApplicationStateViewModel _applicationState;
        private readonly ILoggerFactory _loggerFactory;
        private readonly OverlayViewModel _toastOverlayViewModel;
        private readonly OverlayViewModel _overlayViewModel;
        private readonly EldaDex.Plotter.PlotterBridge _plotter;
        private readonly IDynamicDbContextFactory<FileManagementContext> _contextFactory;
        private readonly RepositoryManager _repoManager;
        private readonly ReviewTabDependencyFactory _reviewTabDependencyFactory;
        private readonly StaticReviewService _staticReviewService;
        private readonly TrialSelectorDependencyFactory _trialSelectorDependencyFactory;
        private readonly TrialExportService _trialExportService;

        public MainTabsDependencyFactory(ApplicationStateViewModel applicationState, ILoggerFactory loggerFactory, OverlayViewModel toastOverlayViewModel, OverlayViewModel overlayViewModel, EldaDex.Plotter.PlotterBridge plotter,  IDynamicDbContextFactory<FileManagementContext> contextFactory, RepositoryManager repoManager, ReviewTabDependencyFactory reviewTabDependencyFactory, StaticReviewService staticReviewService, TrialSelectorDependencyFactory trialSelectorDependencyFactory, TrialExportService trialExportService)
        {
            _applicationState = applicationState;
            _loggerFactory = loggerFactory;
            _toastOverlayViewModel = toastOverlayViewModel;
            _overlayViewModel = overlayViewModel;
            _plotter = plotter;
            _contextFactory = contextFactory;
            _repoManager = repoManager;
            _reviewTabDependencyFactory = reviewTabDependencyFactory;
            _staticReviewService = staticReviewService;
            _trialSelectorDependencyFactory = trialSelectorDependencyFactory;
            _trialExportService = trialExportService;
        }

        public CollectionTabViewModel GetCollectionTabViewModel(ApiPipelineBridge apiBridge, IContentManager contentManager, TrialExportService trialExportService)
        {
            // The settings dependency factory and the trial settings view model are built per
            // call, so each collection tab gets its own trial settings bound to the given bridge.
            var trialSettingsViewModelDependencyFactory = new TrialSettingsViewModelDependencyFactory(_loggerFactory, _contextFactory, _overlayViewModel);
            // Streaming info and the configuration overview both read from apiBridge; the overview
            // also gets the bridge's TCU and Plotter modules along with both overlays.
            var trialSettings = new TrialSettingsViewModel(
                _toastOverlayViewModel, 
                    _overlayViewModel,
                    new Plot_and_Store.ViewModel.MainViewTab.StreamingInfoViewModel(apiBridge),
                    Plot_and_Store.ViewModel.MainViewTab.ConfigurationOverviewViewModel.ConfigurationOverViewModelBuilder.GetModel(_toastOverlayViewModel, _overlayViewModel, apiBridge.ModuleCollection.TCU, apiBridge.ModuleCollection.Plotter), trialSettingsViewModelDependencyFactory);
            // This dependency factory captures apiBridge together with the shared services, so the
            // collection tab's children work against that same bridge.
            var collectionTabDependencyFactory = new CollectionTabDependencyFactory(_loggerFactory, _toastOverlayViewModel, _overlayViewModel, _repoManager, _contextFactory, apiBridge, _staticReviewService, _plotter, _trialExportService);

            // The last argument is true only when the bridge reports a Centro base type, and false
            // for any other base.
            return new CollectionTabViewModel(_applicationState, collectionTabDependencyFactory, contentManager, trialSettings, apiBridge.TrignoBaseType == TrignoBaseType.Centro);
        }

        public ReviewTabViewModel GetReviewTabViewModel(IContentManager contentManager)
        {
            var trialService = new TrialSelectorService(_contextFactory);
            var deleteService = new DeleteTrialService(_repoManager, _contextFactory);

            // Each rule is built from its input s and the GetFilterTagManager method group, so
            // every tag filter rule can create its own tag manager on demand.
            var filter = new TrialFilter(s => new TagFilterRule(s, GetFilterTagManager));

            var selector = new TrialSelectorViewModel(_loggerFactory.CreateLogger<TrialSelectorViewModel>(), trialService, deleteService, _overlayViewModel, _trialSelectorDependencyFactory, filter);

            // The import drop-down gets a new dependency factory sharing this factory's logger
            // factory, repository manager and context factory.
            var importDeps = new ImportDropDownButtonDependencyFactory(_loggerFactory, _repoManager, _contextFactory);
            var importDropDown = new ImportDropDownButtonViewModel(_loggerFactory.CreateLogger<ImportDropDownButtonViewModel>(), importDeps, _overlayViewModel);

            // The review tab is given a NoStreamingReviewTabService here;
            // GetStreamingReviewTabService is the separate path that builds a service bound to an
            // ApiPipelineBridge.
            return new ReviewTabViewModel(_loggerFactory.CreateLogger<ReviewTabViewModel>(), _applicationState, new NoStreamingReviewTabService(), selector, _overlayViewModel, _reviewTabDependencyFactory, contentManager, importDropDown, _trialExportService);
        }
        public StreamingReviewTabService GetStreamingReviewTabService(ApiPipelineBridge apiBridge)
        {
            // Built from the same shared services the collection tab's dependency factory
            // receives, plus the given bridge.
            return new StreamingReviewTabService(_loggerFactory, _toastOverlayViewModel, _overlayViewModel, _contextFactory, apiBridge, _repoManager, _staticReviewService, _plotter, _trialExportService);
        }

        /// <summary>
        /// Builds a tag manager for the review tab's filter around whatever ITagService the filter
        /// rule supplies. It passes true as the final flag, whereas the selected-trial factory
        /// passes false.
        /// </summary>
        private TagManagerViewModel GetFilterTagManager(ITagService service)
        {
            var logger = _loggerFactory.CreateLogger<TagManagerViewModel>();
            var tagsDeps = new TagsCRUDViewModelDependencyFactory(_loggerFactory, _contextFactory);
            var repoService = new TagManagerService(_contextFactory);

            return new TagManagerViewModel(logger, tagsDeps, repoService, service, _overlayViewModel, true);
        }
    }
} 
