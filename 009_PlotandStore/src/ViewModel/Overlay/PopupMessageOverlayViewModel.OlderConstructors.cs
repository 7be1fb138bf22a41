/*
 * Builds a popup overlay that holds a title, a message, button text and a message type. Every
 * constructor chains into the one taking button text before the next overlay, which stores these
 * values and a default close command. Clicking the button raises CloseRequested, carrying the
 * overlay to show next if one was given.
 */
using System;
using IxdaVik.Commands;
using IxdaVik.MVVM;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;

using Plot_and_Store.Service;

namespace Plot_and_Store.ViewModel.Overlay
{
    /// <summary>
    /// An overlay that shows a titled message with a single button
    /// </summary>
    internal partial class PopupMessageOverlayViewModel : IOverlayContent
    {
        #region constructors

        /// <summary>
        /// Casting null selects the overload that takes a next overlay, because a bare null would
        /// match both that overload and the one taking an Action.
        /// </summary>
        public PopupMessageOverlayViewModel(MessageState type, string title, string errorMessage, string buttonText = "OK") 
            : this(type, title, errorMessage, (IOverlayContent)null, buttonText)
        {
        }

        /// <summary>
        /// Specific constructor for when a custom action needs to be taken upon OK button being clicked
        /// </summary>
        public PopupMessageOverlayViewModel(MessageState type, string title, string errorMessage, Action onClose, string buttonText = "OK")
            : this(type, title, errorMessage, buttonText, null) 
        {
            // This replaces the command set by the chained constructor. The custom action runs
            // first, then the close request is raised with no next overlay.
            CloseCommand = new DelegateCommand((o) => 
            { 
                onClose.Invoke();
                OnClose(o); 
            });
        }

        public PopupMessageOverlayViewModel(MessageState type, string title, string errorMessage, IOverlayContent nextOverlay, string buttonText = "OK") 
            : this(type, title, errorMessage, buttonText, nextOverlay) 
        {
            CloseCommand = new DelegateCommand(OnClose);
        }

        public PopupMessageOverlayViewModel(MessageState type, string title, string errorMessage, string buttonText, IOverlayContent nextOverlay)
        {
            Title = title;
            ErrorMessage = errorMessage;
            ButtonText = buttonText;
            _nextOverlay = nextOverlay;
            Type = type;
            CloseCommand = new DelegateCommand((o) => OnClose(o));
        }

        #endregion constructors

        #region events

        public event EventHandler<OverlayCloseRequestedEventArgs>? CloseRequested;

        #endregion events

        public void Load()
        {
            
        }

        #region private variables and methods

        private void OnClose(object? obj)
        {
            // Passes the stored next overlay, which may be null, to the handlers of the close
            // request.
            CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs(_nextOverlay));
        }
        #endregion private variables and methods

    }
}
