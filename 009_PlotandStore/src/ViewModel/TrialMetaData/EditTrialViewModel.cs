/*
 * Runs an overlay form for editing a trial's name and comments. Both fields start from the given
 * trial's values. Saving passes the original trial and the edited values to the service and then
 * closes the overlay. A failed save shows a localized error and logs a warning with the trial.
 */
using Evrelix.FileManager.FileManagement.Model;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Model.TrialSelection;
using Plot_and_Store.Properties;
using Plot_and_Store.Service.TrialMetaData;
using Plot_and_Store.ViewModel.Overlay.Abstract;
using System;
using System.Threading.Tasks;

namespace Plot_and_Store.ViewModel.TrialMetaData;


public class EditTrialViewModel : ValidateAsyncSaveActionOverlayBase {
    private readonly ILogger<EditTrialViewModel> _logger;
    private readonly EditTrialService _service;
    private readonly TrialDto _trial;

    public override string Title { get; } = Resources.EditTrial;
    #region Fields
    private string _name;
    private string _comments;
    #endregion

    public EditTrialViewModel(ILogger<EditTrialViewModel> logger, EditTrialService service, TrialDto trial) : base(null) {
        _logger = logger;
        _service = service;
        _trial = trial;

        // These go through the property setters, so change notification and validation run for the
        // initial values too.
        Name = trial.Name;
        Comments = trial.Comments;
    }

    #region Properties
    public string Name {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    public string Comments {
        get => _comments;
        set => SetProperty(ref _comments, value);
    }


    /// <summary>
    /// The overlay closes only if UpdateTrialAsync completes without throwing.
    /// </summary>
    protected override async Task OnSaveAsync() {
        await _service.UpdateTrialAsync(_trial, Name, Comments);
        CloseOverlay(null);
    }

    protected override void HandleSaveException(Exception ex) {
        SetErrorMessage(Resources.CouldNotUpdateTrial);
        _logger.LogWarning(ex, "Could not update trial {@trial}", _trial);
    }

    protected override string ValidateProperty(string propertyName) {
        if (propertyName == nameof(Name)) {
            if(string.IsNullOrEmpty(Name) || string.IsNullOrWhiteSpace(Name)) return Resources.NameCannotBeEmpty;

            // The error message lists each character from Trial.InvalidChars, joined with ", ".
            if(Trial.ContainsInvalidChars(Name)) return string.Format(Resources.TrialNameCannotContainAnyOfTheFollowingCharacters0, string.Join(", ", Trial.InvalidChars()));
        }


        // Comments are never validated, and an empty string means valid.
        return "";
    }

    #endregion
}
