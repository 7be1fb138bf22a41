/*
 * Overlay content raises close requests, loads when shown, and by default always agrees to close.
 */
using System;
using System.Threading.Tasks;
using IxdaVik.MVVM.EventArguments;

namespace IxdaVik.MVVM.Overlay;

public interface IOverlayContent
{
    event EventHandler<OverlayCloseRequestedEventArgs> CloseRequested;
    void Load();

    Task<bool> CanCloseViewAsync()
    {
        return Task.FromResult(true);
    }
}
