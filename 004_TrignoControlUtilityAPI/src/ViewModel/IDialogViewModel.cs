using System;

namespace TrignoControlUtility_API.ViewModel
{
    /// <summary>
    /// A dialog view model raises CloseRequested to ask its host to close, and the host reads
    /// DialogResult afterwards.
    /// </summary>
    public interface IDialogViewModel
    {
        /// <summary>
        /// Event raised when the ViewModel requests the dialog to be closed
        /// </summary>
        event EventHandler CloseRequested;

        /// <summary>
        /// Dialog Title
        /// </summary>
        string DialogTitle { get; }

        /// <summary>
        /// Result status
        /// </summary>
        bool DialogResult { get; }
    }
}
