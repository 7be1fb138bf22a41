/*
 * Runs a tag search popup for applying, creating and removing tags. Each change to the search text
 * starts a fresh query for at most five tags, re-checks whether a tag can be created, and opens
 * the popup. Creating shows a create-tag overlay whose callback is OnApplyTag, so a new tag is
 * applied as soon as it is saved. Applying clears the search and closes the popup before the tag
 * service is called, and removing goes straight to the tag service. Failures are logged and shown
 * as error popups on the shared overlay. Read-only mode disables only the create command.
 */
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.MVVM.Overlay;
using FileReader.Other.Tags;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Model.Tags;
using Plot_and_Store.Properties;
using Plot_and_Store.Service;
using Plot_and_Store.Service.Tags;
using Plot_and_Store.Utility.Factories;
using Plot_and_Store.Utility.Tags;
using Plot_and_Store.ViewModel.Overlay;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Plot_and_Store.ViewModel.Tags;

public class TagManagerViewModel : PropertyChangedBase {
    /// <summary>
    /// Caps the search results. The static constructor checks that this is at least the number of
    /// TagType values.
    /// </summary>
    private const int MAX_SEARCH_RESULTS_LENGTH = 5;

    #region Fields
    private TagsCRUDViewModelDependencyFactory _tagCrudFactory;
    private readonly ILogger<TagManagerViewModel> _logger;
    private readonly OverlayViewModel _overlayViewModel;
    private readonly TagManagerService _managerService;
    private readonly ITagService _tagService;
    private readonly DelegateCommand _createTagCommand;
    private bool _isPopupOpen;
    private string _searchString;
    /// <summary>
    /// Holds the latest search task for binding, and every new search replaces it.
    /// </summary>
    private Task<TagSearchResultsContext> _searchResultsTask;

    /// <summary>
    /// Runs once, before the type is first used. It throws if TagType has more values than
    /// MAX_SEARCH_RESULTS_LENGTH, so the mismatch surfaces when the type is first used.
    /// </summary>
    static TagManagerViewModel() {
        if(Enum.GetValues(typeof(TagType)).Length > MAX_SEARCH_RESULTS_LENGTH)
            throw new ApplicationException(
                    "The number of enum values in TagType cannot exceed MAX_SEARCH_RESULTS_LENGTH. Update MAX_SEARCH_RESULTS_LENGTH to be at least equal to the number of items in TagType.\r\n" +
                    "Currently, there is no way to scroll through search results in the drop down, so it would be possible to have a tag that is unselectable in the list. EX: A tag named \'Test\' for every tag type. It would be impossible to select the last tag in the list if there were more types than the maximum search result size.");
    }
    #endregion

    #region Constructors

    public TagManagerViewModel(ILogger<TagManagerViewModel> logger, TagsCRUDViewModelDependencyFactory tagCrudFactory,
        TagManagerService managerService, ITagService tagService, OverlayViewModel overlayViewModel, bool isReadOnly = false) {
        _logger = logger;
        _managerService = managerService;
        _tagService = tagService;
        _overlayViewModel = overlayViewModel;
        _tagCrudFactory = tagCrudFactory;

        IsReadOnly = isReadOnly;

        _createTagCommand = new DelegateCommand(OnCreateTag, CanCreateTag);
        ApplyTagCommand = new DelegateCommand<TagDto>(OnApplyTag);
        RemoveTagCommand = new DelegateCommand<TagDto>(OnRemoveTag);
    }

    #endregion

    #region Methods
    /// <summary>
    /// Wraps the results with this view model, so the result items can reach its commands.
    /// </summary>
    private async Task<TagSearchResultsContext> SearchForTagsAsync() {
        IEnumerable<TagDto> results = await _managerService.GetFirstTagsAsync(SearchString, MAX_SEARCH_RESULTS_LENGTH);

        return new TagSearchResultsContext(this, results);
    }

    /// <summary>
    /// Creating is allowed only when not read-only and the service returns no tag for the current
    /// search text.
    /// </summary>
    private bool CanCreateTag(object arg) {
        if(IsReadOnly) return false;

        // Cannot create tag if there is already a tag with this name
        return !_managerService.GetTagByName(SearchString).Any();
    }

    private void OnCreateTag(object obj) {
        try {
            // Passes OnApplyTag as the callback, so a tag created in the overlay is applied at
            // once.
            _overlayViewModel.Show(_tagCrudFactory.GetCreateTagViewModel(OnApplyTag, SearchString));
        } catch(Exception ex) {
            _logger.LogError(ex, "Could not create tag {@tag}", SearchString);
            PopupMessageOverlayViewModel msg = new(MessageState.Error, Resources.OnCreateTag_TagCreationError, string.Format(Resources.OnCreateTag_CouldNotCreateTheTag0, SearchString));
            _overlayViewModel.Show(msg);
        }
    }

    /// <summary>
    /// Used both for picking an existing result and as the callback after creation.
    /// </summary>
    private void OnApplyTag(TagDto tag) {
        _logger.LogInformation("Created Tag '" + tag.Name + "'");
        try {
            // Order matters: clearing the text goes through the SearchString setter, which opens
            // the popup when the text changes, so the popup is closed only after that.
            SearchString = "";
            IsPopupOpen = false;
            _tagService.ApplyTag(tag);
            _logger.LogInformation("Applied tag '" + tag.Name + "'");
        } catch(Exception ex) {
            _logger.LogError(ex, "Could not apply tag {@tag}", tag);
            PopupMessageOverlayViewModel msg = new(MessageState.Error, Resources.OnApplyTag_ErrorApplyingTag,
                    string.Format(Resources.OnApplyTag_CouldNotApplyTheTag0, tag.Name));
            _overlayViewModel.Show(msg);
        }
    }

    private void OnRemoveTag(TagDto tag) {
        try {
            _tagService.RemoveTag(tag);
            _logger.LogInformation("Removed tag '" + tag.Name + "'");
        } catch(Exception ex) {
            _logger.LogError(ex, "Could not remove tag {@tag}", tag);
            PopupMessageOverlayViewModel msg = new(MessageState.Error, Resources.OnRemoveTag_ErrorRemovingTag,
                    string.Format(Resources.OnRemoveTag_CouldNotRemoveTheTag0, tag.Name));
            _overlayViewModel.Show(msg);
        }
    }
    #endregion

    #region Properties
    public string SearchString {
        get => _searchString;

        set {
            // Runs only when the text really changes, so setting the same value starts no search.
            if(SetProperty(ref _searchString, value)) {
                SearchResultsTask = SearchForTagsAsync();

                // CreateVisible is computed, so its change has to be raised here by hand.
                _createTagCommand.InvokeCanExecuteChanged();

                RaisePropertyChanged(nameof(CreateVisible));

                IsPopupOpen = true;
            }
        }
    }

    public bool IsPopupOpen {
        get => _isPopupOpen;
        set {
            if(SetProperty(ref _isPopupOpen, value)) {
                // Opening or closing the popup also starts a new search, so the popup shows fresh
                // results.
                SearchResultsTask = SearchForTagsAsync();
            }
        }
    }

    public bool CreateVisible => !string.IsNullOrEmpty(_searchString);

    public Task<TagSearchResultsContext> SearchResultsTask {
        get => _searchResultsTask;
        private set => SetProperty(ref _searchResultsTask, value);
    }

    public bool IsReadOnly { get; }

    public ICommand CreateTagCommand => _createTagCommand;
    public ICommand ApplyTagCommand { get; }
    public ICommand RemoveTagCommand { get; }



    #endregion
}
