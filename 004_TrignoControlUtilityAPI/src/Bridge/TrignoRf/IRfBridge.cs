/*
 * Contract for the RF connection. It raises events when a recovery scan starts, when a sensor scan
 * finishes and when streaming starts or stops. It exposes a calibration bridge and the list of RF
 * sensors. Pairing works in steps: get the next sensor number through a view model, then pair with
 * that number or cancel, and show errors through a view model. It can also power all sensors off
 * and report which kind of hardware it is connected to.
 */
using TrignoControlUtility_API.Bridge.Common;
using TrignoControlUtility_API.Bridge.TrignoRf.Calibration;
using TrignoControlUtility_API.Bridge.TrignoRf.EventArguments;
using TrignoControlUtility_API.ViewModel;
using TrignoControlUtility_API.ViewModel.TrignoRf.Pairing;

namespace TrignoControlUtility_API.Bridge.TrignoRf
{
    public interface IRfBridge : IBridge
    {
        public event EventHandler RecoveryScanInitiated;
        public event EventHandler<SensorScanCompletedEventArgs> SensorScanCompleted;
        //
        // Summary:
        //     Event triggered when the streaming state of the system changes.
        public event EventHandler<StreamingStateChangedEventArgs> StreamingStateChanged;

        // Calibration API
        ICalibrationBridge CalibrationBridge { get; }

        // Sensors
        IEnumerable<IRfSensorBridge> Sensors { get; }

        // Pairing API
        Task<int> GetNextSensorNumber(PairingViewModel viewModel);
        Task ShowErrorMessage(ErrorMessageViewModel viewModel);
        Task CancelPairAsync();
        /// <summary>
        /// Returns the bridge of the newly paired sensor, using the number obtained from
        /// GetNextSensorNumber.
        /// </summary>
        Task<IRfSensorBridge> PairAsync(int sensorNumber);

        // Other
        Task<bool> PowerSensorsOffAsync();
        bool IsTrignoLiteDongle();
        bool IsTrignoCentro();
    }
}
