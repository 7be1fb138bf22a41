/*
 * Creates the export and signal transform view models used while reviewing stored trials. The
 * export path loads each requested trial from the database in turn. The loaded trials go into an
 * array ordered like trialIds. That array, the raw ids and the loadTrial and saveChanges callbacks
 * are then handed to the export view model.
 */
using System;
using System.Threading.Tasks;
using Evrelix.FileManager.RepoManagement;
using EldaDex.Models;
using EldaDex.Utility;
using IxdaVik.MVVM.Overlay;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Service.Export;
using Plot_and_Store.Service.Streaming;
using Plot_and_Store.ViewModel.Export;
using Plot_and_Store.ViewModel.Plots.TrialSettingsControls;
using Signals;
using Plot_and_Store.ViewModel.SignalTransform;
using Evrelix.FileManager.FileManagement.Context;
using EldaDex.FileManagement.WritingContexts;

namespace Plot_and_Store.Utility.Factories
{
    public class StaticReviewViewModelDependencyFactory
    {
        private readonly IDbContextFactory<FileManagementContext> _contextFactory;
        private readonly RepositoryManager _repoManager;
        private readonly OverlayViewModel _toastOverlay;
        private readonly ILoggerFactory _loggerFactory;

        public StaticReviewViewModelDependencyFactory(ILoggerFactory loggerFactory, IDbContextFactory<FileManagementContext> contextFactory, OverlayViewModel toastOverlay, RepositoryManager repoManager)
        {
            _loggerFactory = loggerFactory;
            _contextFactory = contextFactory;
            _toastOverlay = toastOverlay;
            _repoManager = repoManager;
        }
        public async Task<ExportAdvancedViewModel> CreateExportWindowViewModelAsync(TrialExportService trialExportService, OverlayViewModel overlay, int[] trialIds, Func<int, Task> loadTrial, Func<Task<bool>> saveChanges)
        {
            // Slot x holds the trial for trialIds[x], so ids {7, 3} give [trial 7, trial 3]. An
            // empty id array yields an empty array and makes no database reads.
            MasterBridgeTrial[] allTrials = new MasterBridgeTrial[trialIds.Length];
            for (int x = 0; x < trialIds.Length; x++)
            {
                // Trials are awaited one at a time, so an exception for any id ends the loop and
                // no export view model is returned.
                var trial = await EldaDex.Utility.DbMasterBridgeTrialFactory.CreateInstanceAsync(_contextFactory, _repoManager, trialIds[x]);
                allTrials[x] = trial;
            }
            return new ExportAdvancedViewModel(_loggerFactory.CreateLogger<ExportAdvancedViewModel>(), allTrials, trialExportService, _toastOverlay, overlay, trialIds, loadTrial, saveChanges); 
        }

        public SignalTransformViewModel CreateSignalTransformViewModel(StaticReviewTrialStorage storage, Func<Task> reload, OverlayViewModel overlay)
        {
            // The signal transform view model gets the trial storage, a reload callback and the
            // overlay from the caller, plus a typed logger from the shared factory.
            return new SignalTransformViewModel(_loggerFactory.CreateLogger<SignalTransformViewModel>(), storage, reload, overlay);
        }
    }
}
