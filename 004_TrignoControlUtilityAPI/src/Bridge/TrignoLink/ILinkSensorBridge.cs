/*
 * Link sensor bridge that adds a device index, a 64-bit sensor id and a custom-configuration
 * switch.
 */
using TrignoControlUtility_API.Bridge.Common;

namespace TrignoControlUtility_API.Bridge.TrignoLink
{
    public interface ILinkSensorBridge : ISensorBridge
    {
        // Device index on the TrignoLink
        public int DeviceIndex { get; }

        public ulong SensorId { get; }
        public bool UseCustomConfiguration { get; set; }
    }
}
