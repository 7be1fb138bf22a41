/*
 * Runs an overlay form for creating one tag. The user edits a name and a type. Saving sends a new
 * TagDto to the CRUD service, passes the stored tag that comes back to the caller's callback, and
 * closes the overlay. Validation rejects a blank name, and a failed save shows a localized error
 * and logs the attempted name and type.
 */
using FileReader.Other.Tags;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Model.Tags;
using Plot_and_Store.Properties;
using Plot_and_Store.Service.TrialSelection;
using Plot_and_Store.ViewModel.Overlay.Abstract;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plot_and_Store.ViewModel.Tags;

public class CreateTagViewModel : ValidateAsyncSaveActionOverlayBase {
    private readonly ILogger<CreateTagViewModel> _logger;
    private readonly TagCRUDService _tagCrudService;
    private readonly Action<TagDto> _applyTag;
    public override string Title { get; } = Resources.CreateTagVM;
    public override string CancelButtonText { get; } = Resources.Cancel;

    private string _name;
    private TagType _type;

    /// <summary>
    /// Lists every TagType except the enum's default value, as display strings from
    /// TagDto.Converter, so the default type cannot be picked.
    /// </summary>
    public IEnumerable<string> TagTypes { get; } =
            Enum.GetValues(typeof(TagType)).Cast<TagType>().Except([default(TagType)]).Select(a => TagDto.Converter.ToString(a)).ToArray();

    public string Name {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    /// <summary>
    /// The UI binds to the string form, and it is turned back into the enum on set.
    /// </summary>
    public string Type {
        get => TagDto.Converter.ToString(_type);
        set => SetProperty(ref _type, TagDto.Converter.ToEnum(value));
    }

    public CreateTagViewModel(ILogger<CreateTagViewModel> logger, TagCRUDService tagCrudService, Action<TagDto> applyTag, string name,
            TagType type) : base(null) {
        _logger = logger;
        _tagCrudService = tagCrudService;
        _applyTag = applyTag;
        Name = name;
        _type = type;
    }

    protected override async Task OnSaveAsync() {
        TagDto tag = await _tagCrudService.AddAsync(new TagDto(Name, _type));
        // The callback receives the tag returned by AddAsync, not the one built locally.
        _applyTag.Invoke(tag);

        CloseOverlay(null);
    }

    protected override void HandleSaveException(Exception ex) {
        SetErrorMessage(Resources.HandleSaveException_CouldNotCreateTag);
        _logger.LogError(ex, "Could not create tag {@tagData}", new { Name, Type });
    }

    protected override string ValidateProperty(string propertyName) {
        if(propertyName == nameof(Name)) {
            // Null, empty and whitespace-only names all fail.
            if(string.IsNullOrWhiteSpace(Name) || string.IsNullOrEmpty(Name)) return Resources.NameCannotBeEmpty;
        }

        // An empty string means the property is valid.
        return "";
    }
}
