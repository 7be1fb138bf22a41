/*
 * Contract for one RF sensor, adding to the common sensor bridge. It covers identifying the
 * sensor, usage and battery figures, and calibration selection. The calibration in use is set or
 * cleared by id and name. SelectedCalibration is a task, so the loaded calibration must be
 * awaited. How calibrations are fetched by id is left to whatever delegate is assigned to
 * GetCalibrationByIdAsync. It also exposes sample-mode choices, read both as a name and as a
 * number, and a way to open configuration.
 */
using TrignoControlUtility_API.Bridge.Common;
using TrignoControlUtility_API.Bridge.TrignoRf.Calibration;
using TrignoControlUtility_API.ViewModel;

namespace TrignoControlUtility_API.Bridge.TrignoRf
{
    public interface IRfSensorBridge : ISensorBridge
    {
        public event Action SelectedCalibrationChanged;

        public int Bandwidth { get; }
        public string FirmwareVersion { get; }
        /// <summary>
        /// Settable, so the lookup a sensor uses to load a calibration by id can be swapped from
        /// outside.
        /// </summary>
        public Func<int, Task<CalibrationDTO>> GetCalibrationByIdAsync { get; set; }

        // Identification
        bool IsIdentified { get; set; }
        Task IdentifySensor();

        // Information
        int PowerOnCount { get; }
        int PowerOnTimeSeconds { get; }
        float BatteryPercentage { get; }

        // Calibration API
        Task<CalibrationDTO> SelectedCalibration { get; }
        /// <summary>
        /// Read together with SelectedCalibrationName; SetCalibration writes both at once.
        /// </summary>
        int SelectedCalibrationId { get; }
        string SelectedCalibrationName { get; }
        void SetCalibration(int SelectedCalibrationId, string SelectedCalibrationName);
        void RemoveCalibration();

        // Sensor Configuration API
        string SelectedSampleMode { get; set; }
        int SelectedSampleModeNumber { get; }
        int SensorId { get; }
        int SensorType { get; }
        int SensorNumber { get; }
        ICollection<string> SampleModes { get; }
        void OpenConfiguration(IConfigurationViewModel configurationViewModel);
        void HandleConfigurationUpdating();
    }
}
