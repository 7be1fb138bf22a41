/*
 * Shows an error message view model in a window of its own, using the generic popup window
 * manager.
 */
using TrignoControlUtility_API.ViewModel;

namespace EldaDex.TCU.PopupView.ErrorMessage;

public class PopupWindowErrorMessageManager : PopupWindowManager<ErrorMessageViewModel>
{
    public PopupWindowErrorMessageManager(ErrorMessageViewModel viewModel) : base(viewModel) { }
}
