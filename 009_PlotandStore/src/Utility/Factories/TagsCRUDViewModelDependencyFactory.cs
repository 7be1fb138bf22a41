/*
 * Builds the edit and create tag view models. Each gets its own typed logger and a new
 * TagCRUDService over the shared dynamic database context factory, and nothing is cached between
 * calls.
 */
using System;
using Evrelix.FileManager.Context;
using FileReader.Other.Tags;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Model.Tags;
using Plot_and_Store.Service.TrialSelection;
using Plot_and_Store.ViewModel.Tags;
using Plot_and_Store.ViewModel.TrialSelection;

namespace Plot_and_Store.Utility.Factories
{
    public class TagsCRUDViewModelDependencyFactory
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly IDynamicDbContextFactory<Evrelix.FileManager.FileManagement.Context.FileManagementContext> _contextFactory;

        public TagsCRUDViewModelDependencyFactory(ILoggerFactory loggerFactory, IDynamicDbContextFactory<Evrelix.FileManager.FileManagement.Context.FileManagementContext> contextFactory)
        {
            _loggerFactory = loggerFactory;
            _contextFactory = contextFactory;
        }

        public EditTagViewModel GetEditTagViewModel(TagDto tag)
        {
            return new EditTagViewModel(
                _loggerFactory.CreateLogger<EditTagViewModel>(), 
                new TagCRUDService(_contextFactory),
                tag
                );
        }


        /// <summary>
        /// The tag type defaults to TagType.Other when the caller omits it, and applyTag and name
        /// are passed on unchanged.
        /// </summary>
        public CreateTagViewModel GetCreateTagViewModel(Action<TagDto> applyTag, string name, TagType type = TagType.Other)
        {
            return new CreateTagViewModel(
                _loggerFactory.CreateLogger<CreateTagViewModel>(),
                new TagCRUDService(_contextFactory),
                applyTag,
                name,
                type
                );
        }
    }
}
