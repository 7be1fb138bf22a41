/*
 * Builds the view models shown for a selected trial or trials: a trial editor and a tag manager.
 * Single-trial and multi-trial tag managers differ only in the ITagService they are built around.
 * Both then go through GetTagManager, which adds a tag CRUD dependency factory, a
 * TagManagerService and the shared overlay.
 */
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using EldaDex.TCU;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Model.Tags;
using Plot_and_Store.Model.TrialSelection;
using Plot_and_Store.Service.Tags;
using Plot_and_Store.Service.TrialMetaData;
using Plot_and_Store.ViewModel.Tags;
using Plot_and_Store.ViewModel.TrialMetaData;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Plot_and_Store.Utility.Factories
{
    public class SelectedTrialViewModelDependencyFactory
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly IDynamicDbContextFactory<FileManagementContext> _contextFactory;
        private readonly OverlayViewModel _overlay;

        public SelectedTrialViewModelDependencyFactory(ILoggerFactory loggerFactory, IDynamicDbContextFactory<FileManagementContext> contextFactory, OverlayViewModel overlay)
        {
            _loggerFactory = loggerFactory;
            _contextFactory = contextFactory;
            _overlay = overlay;
        }

        public EditTrialViewModel GetEditTrialViewModel(TrialDto trial)
        {
            var logger = _loggerFactory.CreateLogger<EditTrialViewModel>();
            var service = new EditTrialService(_contextFactory);
            // Each editor gets a new EditTrialService over the shared context factory.
            return new EditTrialViewModel(logger, service, trial);
        }

        public TagManagerViewModel GetSingleTrialTagManagerViewModel(TrialDto trial)
        {
            var singleTrialService = new SingleTrialTagService(_contextFactory, trial);

            return GetTagManager(singleTrialService);
        }

        public TagManagerViewModel GetMultiTrialTagManagerViewModel(IEnumerable<TrialDto> trials, ObservableCollection<TagDto> appliedTags)
        {
            // The caller's appliedTags collection is passed to the service along with the trials.
            var multiTrialService = new MultiTrialTagService(_contextFactory, trials, appliedTags);

            return GetTagManager(multiTrialService);
        }

        private TagManagerViewModel GetTagManager(ITagService service)
        {
            var logger = _loggerFactory.CreateLogger<TagManagerViewModel>();
            var tagsDeps = new TagsCRUDViewModelDependencyFactory(_loggerFactory, _contextFactory);
            var tagManagerService = new TagManagerService(_contextFactory);

            // Passes false as the final flag, unlike the review tab's filter tag manager, which
            // passes true.
            return new TagManagerViewModel(logger, tagsDeps, tagManagerService, service, _overlay, false);
        }


    }
}
