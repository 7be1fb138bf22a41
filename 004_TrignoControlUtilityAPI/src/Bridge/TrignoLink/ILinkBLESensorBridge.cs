/*
 * Narrows the link sensor contract to sensors typed by BLEType.
 */
using TrignoControlUtility_API.Utility.TrignoLink.Enums;

namespace TrignoControlUtility_API.Bridge.TrignoLink
{
    public interface ILinkBLESensorBridge : ILinkSensorBridge
    {
        public BLEType SensorType { get; }
    }
}
