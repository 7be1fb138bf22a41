/*
 * Shows the list of tags in an overlay and lets the user add tags, delete the selected ones, and
 * edit a tag when exactly one is selected. An instance is built through CreateInstanceAsync, which
 * loads the tags from TagCRUDService before the private constructor runs. Selecting a single tag
 * creates an EditTagViewModel from the dependency factory and puts it straight into edit mode. The
 * close command is re-queried whenever that editor or its IsEditing changes. Add and delete call
 * the service on a worker thread, change the collection through the UI dispatcher, and turn
 * failures into a logged warning plus ErrorMessage text.
 */
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.Extensions;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Model.Tags;
using Plot_and_Store.Properties;
using Plot_and_Store.Service;
using Plot_and_Store.Service.TrialSelection;
using Plot_and_Store.Utility.Factories;
using Plot_and_Store.ViewModel.Overlay;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Plot_and_Store.ViewModel.TrialSelection
{
    public class TagsCRUDViewModel : PropertyChangedBase, IOverlayContent, IErrorDisplayViewModelBase
    {
        public event EventHandler<OverlayCloseRequestedEventArgs> CloseRequested;
        /// <summary>
        /// The bound list of tags. Add and delete change it through Application.Current.Dispatcher
        /// because their service calls run on a worker thread.
        /// </summary>
        public ObservableCollection<TagDto> Tags { get; } = new ObservableCollection<TagDto>();


        private TagsCRUDViewModel(ILogger<TagsCRUDViewModel> logger, TagCRUDService service, IEnumerable<TagDto> tags, TagsCRUDViewModelDependencyFactory dependencyFactory)
        {
            _logger = logger;
            _service = service;
            _dependencyFactory = dependencyFactory;
            Tags = new ObservableCollection<TagDto>(tags);
            AddTagCommand = new DelegateCommand(OnAddTag);
            _hasSelectedTags = false;
            _deleteSelectedTagsCommand = new DelegateCommand(OnDeleteTags, CanDeleteTags);
            _closeCommand = new DelegateCommand(OnClose);
        }

        /// <summary>
        /// Awaits GetItemsAsync before construction so the collection starts filled. An exception
        /// from the service reaches the caller and no view model is created.
        /// </summary>
        public static async Task<TagsCRUDViewModel> CreateInstanceAsync(ILogger<TagsCRUDViewModel> logger, TagCRUDService service, TagsCRUDViewModelDependencyFactory dependencyFactory)
        {
            return new TagsCRUDViewModel(logger, service, await service.GetItemsAsync(), dependencyFactory);
        }

        public IEnumerable<TagDto> SelectedTags
        {
            get => _selectedTags;
            set
            {
                // After a change, the dependent SelectedTag, HasSelectedTags and delete command
                // state are refreshed by hand in the block below.
                if (SetPropertyQuiet(ref _selectedTags, value))
                {
                    // Example: one selected tag gives a new EditTagViewModel for that tag. Zero,
                    // two or more, or a null selection gives null, so no editor is shown.
                    SelectedTag = SelectedTags?.Count() == 1 ? _dependencyFactory.GetEditTagViewModel(SelectedTags.Single()) : null;
                    // True only when more than one tag is selected, because a single tag shows the
                    // editor instead. Example: counts of 0 and 1 give false, and 2 gives true.
                    if ((SelectedTags?.Count() ?? 0) <= 1)
                    {
                        HasSelectedTags = false;
                    }
                    else
                    {
                        HasSelectedTags = true;
                    }
                    // Re-queries CanDeleteTags, which allows deletion for any non-empty selection,
                    // including a single tag.
                    _deleteSelectedTagsCommand?.InvokeCanExecuteChanged();
                }
            }
        }

        public EditTagViewModel SelectedTag
        {
            get => _selectedTag;
            private set
            {
                // The previous editor is captured before the assignment so that its IsEditing
                // handler can be removed once the new value is in place.
                EditTagViewModel old = SelectedTag;
                if (SetProperty(ref _selectedTag, value))
                {
                    _closeCommand?.InvokeCanExecuteChanged();
                    if (old != null)
                    {
                        PropertyChangedEventManager.RemoveHandler(old, OnSelectedTagEditingStatusChanged, nameof(EditTagViewModel.IsEditing));
                    }
                    if (SelectedTag != null)
                    {
                        // A newly selected tag opens directly in edit mode. This happens before
                        // the handler is attached, so this first IsEditing change does not reach
                        // OnSelectedTagEditingStatusChanged; the close command was already
                        // re-queried above.
                        SelectedTag.IsEditing = true;
                        // PropertyChangedEventManager subscribes weakly and filters to the
                        // IsEditing property, so only changes to that property re-query the close
                        // command.
                        PropertyChangedEventManager.AddHandler(SelectedTag, OnSelectedTagEditingStatusChanged, nameof(EditTagViewModel.IsEditing));
                    }
                }
            }
        }
           

        public bool HasSelectedTags
        {
            get => _hasSelectedTags;
            set => SetProperty(ref _hasSelectedTags, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            private set
            {
                // IsErrorMessageVisible is derived from ErrorMessage, so its change is raised here
                // as well. A null or empty message hides it.
                if (SetProperty(ref _errorMessage, value))
                {
                    RaisePropertyChanged(nameof(IsErrorMessageVisible));
                }
            }
        }

        #region Commands

        public bool IsErrorMessageVisible => !string.IsNullOrEmpty(ErrorMessage);
        public ICommand AddTagCommand { get; }
        public ICommand DeleteSelectedTagsCommand => _deleteSelectedTagsCommand;
        public ICommand CloseCommand => _closeCommand;
        private void OnAddTag(object arg)
        {
            // Clears an earlier error before the new attempt.
            ErrorMessage = null;
            // CreateNewTag runs on a worker thread, and the returned tag is added to Tags through
            // the dispatcher only after the service returns it. ExecuteSafeAsync is given
            // HandleAddError as its error handler.
            Task t = Task.Run(async () =>
            {
                TagDto dto = await _service.CreateNewTag();
                Application.Current.Dispatcher.Invoke(() => { Tags.Add(dto); });
            });

            t.ExecuteSafeAsync(HandleAddError);
        }

        private bool CanDeleteTags(object arg)
        {
            return SelectedTags != null && SelectedTags.Count() > 0;
        }
        private void OnDeleteTags(object arg)
        {
            ErrorMessage = null;
            // Tags are deleted one at a time in selection order, and each is removed from Tags
            // right after its own DeleteAsync completes. If one delete throws, the loop stops:
            // tags already deleted stay removed and the rest stay listed.
            Task t = Task.Run(async () =>
            {
                foreach (TagDto tag in SelectedTags)
                {
                    await _service.DeleteAsync(tag);
                    Application.Current.Dispatcher.Invoke(() => { return Tags.Remove(tag); });
                }
            });
            t.ExecuteSafeAsync(HandleDeleteError);
        }

        /// <summary>
        /// Raises CloseRequested with new event args; nothing happens when no handler is
        /// subscribed.
        /// </summary>
        private void OnClose(object arg) => CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs());

        #endregion

        /// <summary>
        /// Both error handlers log a warning and set a fixed resource message, which makes
        /// IsErrorMessageVisible true.
        /// </summary>
        private void HandleAddError(Exception ex)
        {
            _logger.LogWarning(ex, "Could not add new tag");
            ErrorMessage = Resources.EncounteredErrorAddingNewTag;
        }

        private void HandleDeleteError(Exception ex)
        {
            _logger.LogWarning(ex, "Could not delete tag");
            ErrorMessage = Resources.EncounteredErrorDeletingTags;
        }

        public void Load()
        {
           
        }

        /// <summary>
        /// Runs when the selected editor's IsEditing changes, so anything bound to CloseCommand
        /// re-queries it.
        /// </summary>
        private void OnSelectedTagEditingStatusChanged(object sender, PropertyChangedEventArgs e)
        {
            _closeCommand?.InvokeCanExecuteChanged();
        }

        private readonly DelegateCommand _deleteSelectedTagsCommand;
        private readonly DelegateCommand _closeCommand;
        private readonly ILogger<TagsCRUDViewModel> _logger;
        private readonly TagCRUDService _service;
        private readonly TagsCRUDViewModelDependencyFactory _dependencyFactory;

        private IEnumerable<TagDto> _selectedTags;
        private EditTagViewModel _selectedTag;
        private bool _hasSelectedTags;
        private string _errorMessage;

    }
}
