/*
 * Event data sent when a calibration stream ends, telling handlers whether it was cancelled; it
 * defaults to not cancelled.
 */
using System;

namespace BrariRel.Utility.EventArguments
{
    public class CalibrationStreamCompletedEventArgs : EventArgs
    {
        public CalibrationStreamCompletedEventArgs(bool wasCancelled = false)
        {
            WasCancelled = wasCancelled;
        }

        public bool WasCancelled { get; }
    }
}
