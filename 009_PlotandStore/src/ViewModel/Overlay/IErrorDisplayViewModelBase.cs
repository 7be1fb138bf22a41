using IxdaVik.Commands;
using IxdaVik.MVVM.Overlay;
using System.Windows.Input;

namespace Plot_and_Store.ViewModel.Overlay
{
    /// <summary>
    /// Shared by overlays that show an error message inline instead of opening a separate popup.
    /// </summary>
    public interface IErrorDisplayViewModelBase
    {
        /// <summary>
        /// Error to show the user when an error message is being shown.
        /// </summary>
        string ErrorMessage { get; }

        /// <summary>
        /// Indicate whether an error message is being displayed to the user.
        /// </summary>
        bool IsErrorMessageVisible { get; }
    }

    /// <summary>
    /// Contract for an overlay with save and cancel buttons; being an IOverlayContent, it is shown
    /// and closed through the overlay host.
    /// </summary>
    public interface ISaveCancelOverlayContent : IOverlayContent, IErrorDisplayViewModelBase
    {
        /// <summary>
        /// Title to show the user (defined by the class implementing the interface). Typically,
        /// a header title is shown when a user saves rep plots or recorded data.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Message to display on the save overlay to indicate what is being saved
        /// (i.e. 'Saving plots...')
        /// </summary>
        ButtonContent SaveButtonContent { get; }

        /// <summary>
        /// Button text for the cancel button.
        /// </summary>
        string CancelButtonText { get; }

        /// <summary>
        /// When handling click of save button, run the save (or unsave) routine as defined
        /// by the implementing class.
        /// </summary>
        AsyncCommand SaveCommand { get; }

        /// <summary>
        /// When handling click of Cancel button, close dialog box.
        /// </summary>
        ICommand CancelCommand { get; }
}
}
