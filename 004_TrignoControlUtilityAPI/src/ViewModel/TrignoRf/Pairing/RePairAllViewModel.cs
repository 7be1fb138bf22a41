/*
 * Pairing dialog view-model that always enables its warning and lets the caller decide whether a
 * cancel button shows.
 */
namespace TrignoControlUtility_API.ViewModel.TrignoRf.Pairing
{
    internal class RePairAllViewModel : PairingViewModel
    {
        public RePairAllViewModel(string warningMessage, bool isCancelButtonVisible) : base(warningMessage)
        {
            this.IsCancelButtonVisible = isCancelButtonVisible;
        }

        public bool IsCancelButtonVisible { get; }
    }
}
