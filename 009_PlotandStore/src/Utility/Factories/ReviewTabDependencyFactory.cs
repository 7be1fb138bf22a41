/*
 * Builds the review tab's view models and services: static trial review, trial storage lookup, the
 * tag editor overlay, and the export window and drop-down. It keeps the loggers, both overlays,
 * the context factory, the repository manager, the static review service and the export service
 * given at construction, and combines them per call; nothing is cached between calls. Some methods
 * take the export service or overlay as arguments, so a caller can pass instances other than the
 * stored ones.
 */
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.RepoManagement;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Service.Export;
using Plot_and_Store.Service.Streaming;
using Plot_and_Store.Service.Tags;
using Plot_and_Store.Service.TrialSelection;
using Plot_and_Store.ViewModel.Export;
using Plot_and_Store.ViewModel.Plots;
using Plot_and_Store.ViewModel.Plots.TrialSettingsControls;
using Plot_and_Store.ViewModel.Tags;
using Plot_and_Store.ViewModel.TrialSelection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plot_and_Store.Utility.Factories
{
    public class ReviewTabDependencyFactory
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly OverlayViewModel _toastOverlay;
        private readonly OverlayViewModel _overlay;
        private readonly IDynamicDbContextFactory<FileManagementContext> _contextFactory;
        private readonly RepositoryManager _repoManager;
        private readonly StaticReviewService _staticReviewService;
        private readonly TrialExportService _trialExportService;

        public ReviewTabDependencyFactory(ILoggerFactory loggerFactory, OverlayViewModel toastOverlay , OverlayViewModel overlay, IDynamicDbContextFactory<FileManagementContext> contextFactory, RepositoryManager repoManager, StaticReviewService staticReviewService, TrialExportService trialExportService)
        {
            _loggerFactory = loggerFactory;
            _toastOverlay = toastOverlay;
            _overlay = overlay;
            _contextFactory = contextFactory;
            _repoManager = repoManager;
            _staticReviewService = staticReviewService;
            _trialExportService = trialExportService;
        }

        public StaticReviewViewModel GetStaticReviewViewModel(int trialId, IStreamViewModelFactory streamViewModelFactory, TrialExportService trialExportService)
        {
            var logger = _loggerFactory.CreateLogger<StaticReviewViewModel>();

            // A new dependency factory for each static review, carrying the toast overlay rather
            // than the main one.
            var staticReviewDeps = new StaticReviewViewModelDependencyFactory(_loggerFactory, _contextFactory, _toastOverlay, _repoManager);

            // The trial settings controls are always the disabled variant here, and the stream
            // button uses SimulatedStreamViewModel's content constant.
            return new StaticReviewViewModel(logger, _toastOverlay, _overlay, _staticReviewService, new DisabledTrialSettingsControls(), trialId, streamViewModelFactory, SimulatedStreamViewModel.STREAM_BUTTON_CONTENT, trialExportService, staticReviewDeps);
        }

        /// <summary>
        /// A shortcut for callers without a stream factory: it passes null for that factory and
        /// uses the export service stored at construction.
        /// </summary>
        public StaticReviewViewModel GetStaticReviewViewModel(int trialId)
        {
            return GetStaticReviewViewModel(trialId, null, _trialExportService);
        }

        public Task<EldaDex.FileManagement.WritingContexts.StaticReviewTrialStorage> GetTrialStorageAsync(int trialId)
        {
            // Delegates to StaticReviewTrialStorage.GetStorage and returns its task without
            // awaiting it.
            return EldaDex.FileManagement.WritingContexts.StaticReviewTrialStorage.GetStorage(_contextFactory, _repoManager, trialId);
        }

        public async Task<TagsCRUDViewModel> GetTagsCRUDOverlayAsync()
        {
            var logger = _loggerFactory.CreateLogger<TagsCRUDViewModel>();
            var manager = new TagCRUDService(_contextFactory);
            var deps = new TagsCRUDViewModelDependencyFactory(_loggerFactory, _contextFactory);
            // TagsCRUDViewModel is created through its async factory method, so this call must be
            // awaited before the overlay can be used.
            return await TagsCRUDViewModel.CreateInstanceAsync(logger, manager, deps);
        }

        public async Task<ExportAdvancedViewModel> CreateExportWindowViewModelAsync(TrialExportService trialExportService, OverlayViewModel overlay, IEnumerable<Model.TrialSelection.TrialDto> trials , Func<int, Task> loadTrial)
        {
            // Copies the trial ids in enumeration order; trials with ids 7, 3 and 9 give [7, 3,
            // 9]. allTrials is filled in the same order below, so index j pairs an id with its
            // trial.
            var allTrialIds = new int[trials.Count()];
            var i = 0;
            foreach (var trial in trials)
            {
                allTrialIds[i++] = trial.TrialId;
            }

            var allTrials = new EldaDex.Models.MasterBridgeTrial[trials.Count()];
            // Trials are loaded one at a time, each awaited before the next starts. An empty
            // sequence yields two empty arrays.
            for (int j = 0; j < trials.Count(); j++)
            {
                var masterBridgeTrial = await EldaDex.Utility.DbMasterBridgeTrialFactory.CreateInstanceAsync(_contextFactory, _repoManager, allTrialIds[j]);
                allTrials[j] = masterBridgeTrial;
            }
            // Both arrays are passed together, and the caller's loadTrial callback is handed
            // through unchanged.
            return new ExportAdvancedViewModel(_loggerFactory.CreateLogger<ExportAdvancedViewModel>(), allTrials, trialExportService, _toastOverlay, overlay, allTrialIds, loadTrial);
        }

        public ExportDropDownButtonViewModel CreateExportDropDownButton(IxdaVik.Commands.AsyncCommand exportTrialsCommand)
        {
            // Uses the stored export service and the main overlay; only the export command comes
            // from the caller.
            return new ExportDropDownButtonViewModel(_loggerFactory.CreateLogger<ExportDropDownButtonViewModel>(), _trialExportService, _overlay, exportTrialsCommand);
        }
    }
}
