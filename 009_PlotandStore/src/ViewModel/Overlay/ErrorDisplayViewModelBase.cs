/*
 * Holds a single error message for overlay view models, where the empty string means no error. The
 * setter is private, so subclasses can change it only through ClearErrorMessage and
 * SetErrorMessage.
 */
using IxdaVik.BaseClasses;

namespace Plot_and_Store.ViewModel.Overlay;

public abstract class ErrorDisplayViewModelBase : PropertyChangedBase, IErrorDisplayViewModelBase
{
    private static readonly string _emptyErrorMessage = string.Empty;
    private string _errorMessage = _emptyErrorMessage;

    protected ErrorDisplayViewModelBase() { }

    public bool IsErrorMessageVisible => ErrorMessage != _emptyErrorMessage;

    public string ErrorMessage
    {
        get => _errorMessage;
        private set
        {
            // SetProperty reports true only on an actual change, so the visibility notification
            // fires only when the message changes.
            if (SetProperty(ref _errorMessage, value))
            {
                RaisePropertyChanged(nameof(IsErrorMessageVisible));
            }
        }
    }

    protected void ClearErrorMessage()
    {
        ErrorMessage = _emptyErrorMessage;
    }

    protected void SetErrorMessage(string errorMessage)
    {
        ErrorMessage = errorMessage;
    }
}
