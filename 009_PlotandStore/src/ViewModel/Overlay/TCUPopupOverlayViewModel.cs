/*
 * Exposes a popup view manager holding a view model as overlay content, and turns its Close into a
 * CloseRequested event with no next overlay.
 */
using EldaDex.TCU.PopupView;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;

namespace Plot_and_Store.ViewModel.Overlay;

internal class TCUPopupOverlayViewModel<T> : PopupViewManager<T>, IOverlayContent
{
    public TCUPopupOverlayViewModel(T viewModel)
    {
        ViewModel = viewModel;
    }

    public event EventHandler<OverlayCloseRequestedEventArgs>? CloseRequested;

    public T ViewModel { get; }

    public override void Close()
    {
        CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs());
    }

    public void Load()
    {
    }
}
