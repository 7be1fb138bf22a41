/*
 * Backs the settings dialog. It builds one editable skew entry for each source type in
 * PossibleChoices. Any edit re-checks whether saving is allowed. Saving sends every parsed skew to
 * TimeAlignmentUtility and then shows a success message.
 */
using SolmeLix.EvrelixDevices;
using SolmeLix.Utils;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using System.ComponentModel;
using System.Windows.Input;

namespace EldaDex.API.ControlPanels;

internal class APISettingsDialogViewModel : PropertyChangedBase
{
    private static readonly SourceTypeHelper _sourceTypeHelper = new();

    public APISettingsDialogViewModel()
    {
        var timeSkewInputs = new List<TimeSkew>();
        foreach (var sourceType in _sourceTypeHelper.PossibleChoices)
        {
            var timeSkew = new TimeSkew(sourceType);
            // Subscribing here means any edit both refreshes the save command's enabled state and
            // clears an earlier success message.
            timeSkew.PropertyChanged += OnTimeSkewPropertyChanged;
            timeSkewInputs.Add(timeSkew);
        }

        TimingSkewsInputs = timeSkewInputs;

        _saveChangesCommand = new DelegateCommand(OnSaveChanges, CanSaveChanges);
    }

    public IReadOnlyList<TimeSkew> TimingSkewsInputs { get; }

    private string _message;
    public string Message
    {
        get => _message;
        private set
        {
            if (SetProperty(ref _message, value))
            {
                // IsMessageVisible is computed from Message, so listeners must also be told that
                // it changed.
                RaisePropertyChanged(nameof(IsMessageVisible));
            }
        }
    }

    public bool IsMessageVisible => !string.IsNullOrEmpty(Message);

    private readonly DelegateCommand _saveChangesCommand;
    public ICommand SaveChangesCommand => _saveChangesCommand;

    public void OnOpening()
    {
        // Resetting to empty hides the message until the next save.
        Message = "";
    }

    private void OnTimeSkewPropertyChanged(object? sender, PropertyChangedEventArgs? e)
    {
        _saveChangesCommand.InvokeCanExecuteChanged();
        Message = "";
    }

    private bool CanSaveChanges(object arg)
    {
        // Save stays disabled unless every entry parses as an unsigned 16-bit value, 0 to 65535,
        // so "70000" or "-1" blocks it.
        return TimingSkewsInputs.All(kvp => ushort.TryParse(kvp.SkewString, out var _));
    }

    private void OnSaveChanges(object obj)
    {
        foreach (var inputSkew in TimingSkewsInputs)
        {
            // Relies on CanSaveChanges having accepted every string under the same ushort rule.
            TimeAlignmentUtility.ChangeSkew(inputSkew.SourceType, ushort.Parse(inputSkew.SkewString));
        }
        Message = Properties.Resources.SuccessfullyUpdatedTimeSkews;
    }
}
