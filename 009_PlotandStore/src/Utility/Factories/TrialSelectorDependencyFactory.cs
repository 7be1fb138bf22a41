/*
 * Builds the detail view models shown for a trial selection, one for a single selected trial and
 * one for several. Each call creates a new SelectedTrialViewModelDependencyFactory from the shared
 * logger factory, context factory and overlay. The caller's delete command is passed through, so
 * the caller keeps ownership of what deletion does.
 */
using System.Collections.Generic;
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.RepoManagement;
using IxdaVik.MVVM.Overlay;
using FileReader.Other.Tags;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Model.Tags;
using Plot_and_Store.Model.TrialSelection;
using Plot_and_Store.Service.TrialSelection;
using Plot_and_Store.ViewModel.TrialSelection;
using Plot_and_Store.ViewModel.TrialSelection.Overview;

namespace Plot_and_Store.Utility.Factories
{
    public class TrialSelectorDependencyFactory
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly RepositoryManager _repoManager;
        private readonly IDynamicDbContextFactory<FileManagementContext> _contextFactory;
        private readonly OverlayViewModel _overlayViewModel;

        public TrialSelectorDependencyFactory(ILoggerFactory loggerFactory, RepositoryManager repoManager, IDynamicDbContextFactory<FileManagementContext> contextFactory, OverlayViewModel overlayViewModel)
        {
            _loggerFactory = loggerFactory;
            _repoManager = repoManager;
            _contextFactory = contextFactory;
            _overlayViewModel = overlayViewModel;
        }

        public SingleSelectedTrialViewModel GetSingleSelectedTrialViewModel(TrialDto selectedTrial, System.Windows.Input.ICommand deleteTrialCommand)
        {
            var dependencyFactory = new SelectedTrialViewModelDependencyFactory(_loggerFactory, _contextFactory, _overlayViewModel);

            // Only the single-trial view model also receives the overlay directly, besides the one
            // inside its dependency factory.
            return new SingleSelectedTrialViewModel(
                dependencyFactory,
                selectedTrial,
                deleteTrialCommand,
                _overlayViewModel
                );
        }

        public MultiSelectedTrialViewModel GetMultiSelectedTrialViewModel(IEnumerable<TrialDto> selectedTrials, System.Windows.Input.ICommand deleteTrialCommand)
        {
            var dependencyFactory = new SelectedTrialViewModelDependencyFactory(_loggerFactory, _contextFactory, _overlayViewModel);

            // The selection is passed on as the given sequence, with no list built from it here.
            return new MultiSelectedTrialViewModel(
                dependencyFactory,
                selectedTrials,
                deleteTrialCommand
                );
        }
    }
}
