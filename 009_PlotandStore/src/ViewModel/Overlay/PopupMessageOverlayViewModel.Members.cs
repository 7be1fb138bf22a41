using System.Windows.Input;
using IxdaVik.MVVM.Overlay;
using Plot_and_Store.Service;

namespace Plot_and_Store.ViewModel.Overlay
{
    /// <summary>
    /// What the popup's constructors set and its view shows: the message, its button and the
    /// overlay shown after it closes.
    /// </summary>
    internal partial class PopupMessageOverlayViewModel
    {
        private readonly IOverlayContent? _nextOverlay;

        public string Title { get; }

        public string ErrorMessage { get; }

        public string ButtonText { get; }

        public MessageState Type { get; }

        public ICommand CloseCommand { get; }
    }
}
