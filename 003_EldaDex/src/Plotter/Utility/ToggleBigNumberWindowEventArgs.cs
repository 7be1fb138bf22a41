/*
 * Event data with two flags, each true unless the sender clears it.
 */
using System;

namespace EldaDex.Plotter.Utility
{
    public class ToggleBigNumberWindowEventArgs : EventArgs
    {
        public bool PutBackInCollection = true;
        public bool KeepWindowStatus = true;
    }
}
