/*
 * Event data holding one CalibrationModel, set once in the constructor. It is stored without a
 * null check, so it is null if the caller passes null.
 */
using BrariRel.Model;
using System;

namespace TrignoControlUtility_API.Utility.TrignoRf.EventArguments
{
    internal class CalibrationWindowClosedEventArgs : EventArgs
    {
        #region Constructors

        public CalibrationWindowClosedEventArgs(CalibrationModel selectedCalibration)
        {
            SelectedCalibration = selectedCalibration;
        }

        #endregion

        #region Properties

        public CalibrationModel SelectedCalibration { get; }

        #endregion
    }
}
