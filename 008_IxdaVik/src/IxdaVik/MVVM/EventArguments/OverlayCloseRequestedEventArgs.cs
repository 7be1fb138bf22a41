/*
 * Carries the overlay to show after the current one closes; when it is null, the overlay host
 * hides instead.
 */
using System;
using IxdaVik.MVVM.Overlay;

namespace IxdaVik.MVVM.EventArguments;

public class OverlayCloseRequestedEventArgs:EventArgs
{
    public OverlayCloseRequestedEventArgs()
    {
    }
    
    public OverlayCloseRequestedEventArgs(IOverlayContent nextOverlay)
    {
        NextOverlay = nextOverlay;
    }

    public IOverlayContent NextOverlay { get; }
}
