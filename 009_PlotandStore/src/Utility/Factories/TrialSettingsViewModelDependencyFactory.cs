/*
 * Builds the tag manager used in trial settings, connecting the caller's collection of applied
 * tags with database-backed tag services. The applied-tag collection goes to a
 * CollectionTabTagService. Tag lookups and the create and edit dialogs go through services over
 * the shared context factory.
 */
using System.Collections.ObjectModel;
using Evrelix.FileManager.Context;
using IxdaVik.MVVM.Overlay;
using FileReader.Other.Tags;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Model.TrialSelection;
using Plot_and_Store.Service.Streaming;
using Plot_and_Store.Service.TrialSelection;
using Plot_and_Store.ViewModel.Plots;
using Plot_and_Store.ViewModel.Plots.TrialSettingsControls;
using Plot_and_Store.ViewModel.Tags;

namespace Plot_and_Store.Utility.Factories
{
    public class TrialSettingsViewModelDependencyFactory
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly IDynamicDbContextFactory<Evrelix.FileManager.FileManagement.Context.FileManagementContext> _contextFactory;
        private readonly OverlayViewModel _overlay;

        public TrialSettingsViewModelDependencyFactory(ILoggerFactory loggerFactory, IDynamicDbContextFactory<Evrelix.FileManager.FileManagement.Context.FileManagementContext> contextFactory, OverlayViewModel overlay)
        {
            _loggerFactory = loggerFactory;
            _contextFactory = contextFactory;
            _overlay = overlay;
        }

        public TagManagerViewModel GetTagManager(ObservableCollection<Plot_and_Store.Model.Tags.TagDto> appliedTags)
        {
            var service = new Service.Tags.CollectionTabTagService(appliedTags);
            // Every call builds new services and a new TagsCRUDViewModelDependencyFactory, so
            // separate tag managers share only the logger factory, context factory and overlay.
            return new TagManagerViewModel(
                _loggerFactory.CreateLogger<TagManagerViewModel>(),
                new TagsCRUDViewModelDependencyFactory(_loggerFactory, _contextFactory),
                new Service.Tags.TagManagerService(_contextFactory),
                service, _overlay, false
                );
        }
    }
}
