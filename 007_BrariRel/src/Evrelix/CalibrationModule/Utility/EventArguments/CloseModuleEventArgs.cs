/*
 * Event data carrying one CalibrationModel, set in the constructor and exposed read-only as
 * SelectedCalibration.
 */
using System;
using BrariRel.Model;

namespace Evrelix.CalibrationModule.Utility.EventArguments;

internal class CloseModuleEventArgs : EventArgs
{
    public CalibrationModel SelectedCalibration { get; }

    public CloseModuleEventArgs(CalibrationModel selectedCalibration)
    {
        SelectedCalibration = selectedCalibration;
    }
}
