using System.Threading.Tasks;
using Evrelix.CalibrationModule.Utility;
using IxdaVik.MVVM;

namespace Evrelix.CalibrationModule.ViewModel
{
    /// <summary>
    /// Exposes method which should be called when content inside a EvrelixDialogContainer is being closed,
    /// allowing an opportunity for custom cleanup of the content upon close confirmation.
    /// </summary>
    internal interface IDialogContent : IContent
    {
        /// <summary>
        /// Called when EvrelixDialogContainer is about to close, allows for cancellation of the dialog close request and
        /// custom behavior for manual close of dialog via close button is handled.
        /// </summary>
        /// <returns>Task containing bool of whether the the content is ready to begin closing, or process should be cancelled.</returns>
        Task<bool> CanCloseWindowAsync();
    }
}
