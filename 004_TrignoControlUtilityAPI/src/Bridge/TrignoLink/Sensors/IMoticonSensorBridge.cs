/*
 * Configurable BLE sensor bridge whose mode is chosen from a list of mode strings.
 */
namespace TrignoControlUtility_API.Bridge.TrignoLink.Sensors
{
    public interface IMoticonSensorBridge : ILinkBLESensorBridge, IConfigurableSensorBridge
    {
        string SelectedMode { get; set; }
        List<string> Modes { get; }
    }
}
