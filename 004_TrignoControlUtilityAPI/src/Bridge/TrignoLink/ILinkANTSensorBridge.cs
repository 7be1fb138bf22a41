/*
 * Narrows the link sensor contract to sensors typed by ANTType.
 */
using TrignoControlUtility_API.Utility.TrignoLink.Enums;

namespace TrignoControlUtility_API.Bridge.TrignoLink
{
    public interface ILinkANTSensorBridge : ILinkSensorBridge
    {
        public ANTType SensorType { get; }
    }
}
