/*
 * Overlay content that shows a loading message over an optionally dimmed background.
 * ConditionallyLoad shows it only when a task takes longer than a short threshold, and then keeps
 * it up for a minimum time, so a quick task causes no flicker and a slow one shows a message that
 * does not vanish at once.
 */
using IxdaVik.BaseClasses;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;

namespace Plot_and_Store.ViewModel.Overlay;

internal class LoadingOverlayViewModel : PropertyChangedBase, IOverlayContent
{
    private readonly OverlayViewModel _overlayViewModel;
    /// <summary>
    /// Shared brushes: a grey backdrop when ShowBackground is true, otherwise fully transparent.
    /// </summary>
    private static readonly System.Windows.Media.Brush BACKGROUND_COLOR = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(85, 85, 85));
    private static readonly System.Windows.Media.Brush TRANSPARENT = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 0, 0, 0));
    private string _loadingMessage;
    private bool _showBackground;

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

    public bool ShowBackground
    {
        get => _showBackground;
        // Notifies BackgroundColor rather than ShowBackground, since bindings read the derived
        // brush.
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

    public void HideLoadingMessage()
    {
        // Raising CloseRequested with no next overlay asks the host to remove this content.
        CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs());
    }

    public void Load()
    {

    }

    /// <summary>
    /// A task done within 125 ms shows nothing. A task taking 1 s shows the overlay at about 125 ms
    /// and keeps it for the 2000 ms timer started just before Show, so the method returns after
    /// about 2.1 s.
    /// </summary>
    public static async Task ConditionallyLoad(Task exitContent, string exitMessage, OverlayViewModel overlay, bool closeOnCompletion = false)
    {
        var delayTask = Task.Delay(125);
        await Task.WhenAny(exitContent, delayTask);
        if (!exitContent.IsCompleted) // if exitContent has not completed when the timer expires...
        {
            // Display loading overlay
            LoadingOverlayViewModel loadingContent = new LoadingOverlayViewModel()
            {
                LoadingMessage = exitMessage
            };
            var showOverlayTask = Task.Delay(2000);
            overlay.Show(loadingContent);
            await showOverlayTask;
        }
        // If exitContent faulted, the exception is rethrown here and the Hide below is skipped.
        await exitContent;
        // Without this flag, the overlay shown above stays open for the caller to replace or hide.
        if (closeOnCompletion)
            overlay.Hide();
    }
}
