/*
 * Hosts a single overlay content and its visibility flag. Show subscribes to the content's close
 * request, and assigning Content then calls its Load; Hide or a close request unsubscribes and
 * clears the content. A close request can chain to a following overlay, which takes the current
 * one's place.
 */
using IxdaVik.BaseClasses;
using IxdaVik.MVVM.EventArguments;

namespace IxdaVik.MVVM.Overlay;

public class OverlayViewModel : PropertyChangedBase
{
    private IOverlayContent _content;
    private bool _isVisible;

    public IOverlayContent Content
    {
        get => _content;
        private set
        {
            if (SetProperty(ref _content, value))
            {
                _content?.Load();
                RaisePropertyChanged(nameof(IsVisible));
            }
        }
    }

    public bool IsVisible
    {
        get => _isVisible;
        set
        {
            SetProperty(ref _isVisible, value);
        }
    }

    public void Show(IOverlayContent content)
    {
        // Subscribes before Content is assigned, because assignment runs Load, and a request
        // raised during Load must still be heard.
        content.CloseRequested += OnOverlayContentCloseRequested;
        Content = content;
        IsVisible = true;
    }

    public void Show()
    {
        IsVisible = true;
    }

    public void Hide()
    {
        if (Content != null)
        {
            Content.CloseRequested -= OnOverlayContentCloseRequested;
            Content = null;
        }
        IsVisible = false;
    }

    private void OnOverlayContentCloseRequested(object sender, OverlayCloseRequestedEventArgs e)
    {
        (sender as IOverlayContent).CloseRequested -= OnOverlayContentCloseRequested;
        Content = null;

        // Chaining keeps the overlay visible while it swaps to the next content.
        if (e.NextOverlay != null)
        {
            Show(e.NextOverlay);
        }
        else
        {
            IsVisible = false;
        }
    }
}
