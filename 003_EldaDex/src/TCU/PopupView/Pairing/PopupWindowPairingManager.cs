/*
 * Shows the pairing view model in a window of its own, using the generic popup window manager.
 */
using TrignoControlUtility_API.ViewModel.TrignoRf.Pairing;

namespace EldaDex.TCU.PopupView.Pairing;

public class PopupWindowPairingManager : PopupWindowManager<PairingViewModel>
{
    public PopupWindowPairingManager(PairingViewModel viewModel) : base(viewModel) { }
}
