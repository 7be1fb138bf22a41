/*
 * Configurable BLE sensor bridge with three settings, calibration volume, mask size and vent size,
 * each chosen from its own string list, plus a float weight.
 */
namespace TrignoControlUtility_API.Bridge.TrignoLink.Sensors
{
    public interface IVO2SensorBridge : ILinkBLESensorBridge, IConfigurableSensorBridge
    {
        string SelectedCalibrationVolume { get; set; }
        IEnumerable<string> CalibrationVolumes { get; }

        string SelectedMaskSize { get; set; }
        IEnumerable<string> MaskSizes { get; }

        string SelectedVentSize { get; set; }
        IEnumerable<string> VentSizes { get; }

        float Weight { get; set; }
    }
}
