/*
 * Overlay content that shows a titled message of a given state with one button, where closing
 * raises CloseRequested carrying an optional overlay to show next. The shorter constructors
 * forward to the full one, which sets the text, the next overlay and a plain close command.
 */
using System;
using IxdaVik.Commands;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;
using Plot_and_Store.Properties;
using Plot_and_Store.Service;

namespace Plot_and_Store.ViewModel.Overlay
{
    internal partial class PopupMessageOverlayViewModel : IOverlayContent
    {
        /// <summary>
        /// Used when no button text is given, and read again on each use rather than stored.
        /// </summary>
        private static string DEFAULT_BUTTON_TEXT => Resources.OK;

        public event EventHandler<OverlayCloseRequestedEventArgs>? CloseRequested;

        public PopupMessageOverlayViewModel(MessageState type, string title, string errorMessage,
            string? buttonText = null) : this(type, title, errorMessage, (IOverlayContent?)null, buttonText)
        {
        }

        public PopupMessageOverlayViewModel(MessageState type, string title, string errorMessage, Action onClose,
            string? buttonText = null) : this(type, title, errorMessage, buttonText, null)
        {
            // Replaces the plain close command set by the full constructor, so the caller's
            // callback runs first and the close request then carries no next overlay.
            CloseCommand = new DelegateCommand(o =>
            {
                onClose();
                OnClose(o);
            });
        }

        public PopupMessageOverlayViewModel(MessageState type,
            string title, string errorMessage, IOverlayContent? nextOverlay, string? buttonText = null) :
            this(type, title, errorMessage, buttonText, nextOverlay)
        {
            CloseCommand = new DelegateCommand(OnClose);
        }

        public PopupMessageOverlayViewModel(MessageState type,
            string title, string errorMessage, string? buttonText, IOverlayContent? nextOverlay)
        {
            Title = title;
            ErrorMessage = errorMessage;
            ButtonText = buttonText ?? DEFAULT_BUTTON_TEXT;
            _nextOverlay = nextOverlay;
            Type = type;
            CloseCommand = new DelegateCommand(OnClose);
        }

        public void Load()
        {
        }

        private void OnClose(object? obj)
        {
            // With no subscribers, nothing happens.
            CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs(_nextOverlay));
        }
    }
}
