/*
 * Wraps one TrignoRfSensorViewModel for handlers. Unlike the EventArgs-based classes beside it,
 * this type has no base class besides object.
 */
using TrignoControlUtility_API.ViewModel.TrignoRf;

namespace TrignoControlUtility_API.Utility.TrignoRf.EventArguments
{
    internal class SensorIdentifiedEventArgs
    {
        #region Constructors

        public SensorIdentifiedEventArgs(TrignoRfSensorViewModel sensorViewModel)
        {
            SensorViewModel = sensorViewModel;
        }

        #endregion

        #region Properties

        public TrignoRfSensorViewModel SensorViewModel { get; }

        #endregion
    }
}
