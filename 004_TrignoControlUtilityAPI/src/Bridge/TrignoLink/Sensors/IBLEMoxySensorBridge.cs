/*
 * Sensor bridge on BLE that can be configured, with a choice of update types and a sensor number.
 */
namespace TrignoControlUtility_API.Bridge.TrignoLink.Sensors
{
    public interface IBLEMoxySensorBridge : ILinkBLESensorBridge, IConfigurableSensorBridge
    {
        string SelectedUpdateType { get; set; }
        IEnumerable<string> UpdateTypes { get; }
        int SensorNumber { get; }
    }
}
