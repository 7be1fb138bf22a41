/*
 * Carries the content view model that should replace a closing view; a null value makes the
 * container fall back to its main content.
 */
using IxdaVik.MVVM;
using System;

namespace IxdaVik.MVVM.EventArguments;

public class CloseViewEventArgs : EventArgs
{
    public CloseViewEventArgs():this(null)
    {
        
    }
    public CloseViewEventArgs(IContent newContentViewModel)
    {
        NewContentViewModel = newContentViewModel;
    }

    public IContent NewContentViewModel { get; }
}
