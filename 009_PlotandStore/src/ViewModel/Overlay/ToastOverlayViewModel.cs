/*
 * Shows a short timed message with a type over the overlay host. DisplayToast builds the content,
 * shows it, removes the dimming backdrop, waits three seconds and hides it. The brush and
 * notification logic matches the loading overlay.
 */
using IxdaVik.BaseClasses;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;
using Plot_and_Store.Service;

namespace Plot_and_Store.ViewModel.Overlay;

internal class ToastOverlayViewModel : PropertyChangedBase, IOverlayContent
{
    /// <summary>
    /// Grey when ShowBackground is true, fully transparent otherwise.
    /// </summary>
    private static readonly System.Windows.Media.Brush BACKGROUND_COLOR = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(85, 85, 85));
    private static readonly System.Windows.Media.Brush TRANSPARENT = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 0, 0, 0));
    private string _loadingMessage;
    private bool _showBackground;
    private MessageState _type;

#pragma warning disable CS0067
    public event EventHandler<OverlayCloseRequestedEventArgs>? CloseRequested;
#pragma warning restore CS0067

    public System.Windows.Media.Brush BackgroundColor
    {
        get
        {
            return ShowBackground ? BACKGROUND_COLOR : TRANSPARENT;
        }
    }
    /// <summary>
    /// A caller that awaits this waits the whole display time, about 3000 ms.
    /// </summary>
    public static async Task DisplayToast(MessageState type, OverlayViewModel memberToastOverlay, string loadingMessage)
    {
        ToastOverlayViewModel overlayContainer = new ToastOverlayViewModel()
        {
            LoadingMessage = loadingMessage,
            Type = type,
            ShowBackground = true
        };

        memberToastOverlay.Show(overlayContainer);
        // Clears only the dimming backdrop: the toast shows as the overlay's content until Hide
        // after the delay.
        memberToastOverlay.IsVisible = false;
        await Task.Delay(3000);
        memberToastOverlay.Hide();
    }

    public bool ShowBackground
    {
        get => _showBackground;
        // Raises a change for BackgroundColor, the brush bindings read, rather than for this flag.
        set
        {
            if (_showBackground != value)
            {
                _showBackground = value;
                RaisePropertyChanged(nameof(BackgroundColor));
            }
        }
    }

    public string LoadingMessage
    {
        get => _loadingMessage;
        set => SetProperty(ref _loadingMessage, value);
    }

    public MessageState Type
    {
        get => _type;
        set => SetProperty(ref _type, value);
    }

    public void HideLoadingMessage()
    {
        // Asks the host to close this content, with no next overlay.
        CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs());
    }

    public void Load()
    {

    }
}
