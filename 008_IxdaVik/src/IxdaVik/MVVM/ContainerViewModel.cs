/*
 * Holds one swappable content view model and replaces it only after the current one agrees to
 * close. Setting Content unhooks and disposes the old content, runs the subclass hook, subscribes
 * to the new content's close request and calls its OnLoaded. A close request comes back through
 * TrySetContentAsync, which uses the factory's main content when no successor is given.
 */
using IxdaVik.BaseClasses;
using IxdaVik.Extensions;
using IxdaVik.MVVM.EventArguments;
using System;
using System.Threading.Tasks;

namespace IxdaVik.MVVM;

public abstract class ContainerViewModel : PropertyChangedBase
{
    protected readonly IMainContentFactory _mainContentFactory;

    protected abstract void OnContentChanged();
    protected abstract void HandleCloseContentException(Exception ex);

    public ContainerViewModel(IMainContentFactory mainContentFactory)
    {
        _mainContentFactory = mainContentFactory;
    }
    private IContent _content;

    public IContent Content
    {
        get => _content;

        set
        {
            IContent oldContent = _content;
            // A null value is still stored and raised, but none of the steps below run, so the old
            // content keeps its handler and is not disposed.
            if (SetProperty(ref _content, value) &&
                value != null)
            {
                DisposeOldContent(oldContent);

                OnContentChanged();

                _content.CloseView += OnContentCloseView;
                _content.OnLoaded();
            }
        }
    }

    public async Task<bool> TrySetContentAsync(IContent newContent)
    {
        if (Content != null)
        {
            bool canClose = await Content.CanCloseViewAsync();
            if (!canClose)
            {
                return false;
            }
        }

        // A null request never leaves the container empty, because the main content takes its
        // place.
        Content = newContent ?? _mainContentFactory.CreateMainContentViewModel();

        return true;
    }

    private void OnContentCloseView(object sender, CloseViewEventArgs e)
    {
        // The swap is not awaited here; its failures go to the subclass handler.
        TrySetContentAsync(e.NewContentViewModel).ExecuteSafeAsync(
            HandleCloseContentException);
    }


    private void DisposeOldContent(IContent oldContent)
    {
        if (oldContent == null) { return; }

        oldContent.CloseView -= OnContentCloseView;

        if (oldContent is IDisposable disposable)
        {
            disposable.Dispose();
        }
    }
}
