/*
 * Event data that hands a single TrignoRfSensorViewModel to handlers. The reference is stored as
 * given, with no null check, and is never reassigned.
 */
using TrignoControlUtility_API.ViewModel.TrignoRf;
using System;

namespace TrignoControlUtility_API.Utility.TrignoRf.EventArguments
{
    internal class SensorAddedEventArgs : EventArgs
    {
        #region Constructors

        public SensorAddedEventArgs(TrignoRfSensorViewModel sensorViewModel)
        {
            SensorViewModel = sensorViewModel;
        }

        #endregion

        #region Properties

        public TrignoRfSensorViewModel SensorViewModel { get; }

        #endregion
    }
}
