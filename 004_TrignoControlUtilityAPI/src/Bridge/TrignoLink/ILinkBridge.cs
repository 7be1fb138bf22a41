/*
 * Contract for a link connection that exposes its sensors and raises an event when that set
 * changes. It also holds scan settings kept per device index: the scan mode, the ANT or BLE device
 * types to scan for, and a BLE channel map. It can disconnect a single sensor.
 */
using TrignoControlUtility_API.Bridge.Common;
using TrignoControlUtility_API.Bridge.TrignoLink.EventArguments;
using TrignoControlUtility_API.Utility.TrignoLink.Enums;

namespace TrignoControlUtility_API.Bridge.TrignoLink
{
    public interface ILinkBridge : IBridge
    {
        event EventHandler<LinkSensorCollectionChangedEventArgs> SensorCollectionChanged;

        IEnumerable<ILinkSensorBridge> Sensors { get; }

        // Configurations
        ScanMode GetScanMode(int deviceIndex);
        bool SetScanMode(int deviceIndex, ScanMode scanMode);

        IEnumerable<ANTType> GetAntScanDeviceTypes(int deviceIndex);
        IEnumerable<BLEType> GetBleScanDeviceTypes(int deviceIndex);
        /// <summary>
        /// Two overloads keyed by element type, so the enum in the sequence decides whether ANT or
        /// BLE scan types are set.
        /// </summary>
        bool SetScanDeviceTypes(int deviceIndex, IEnumerable<ANTType> devices);
        bool SetScanDeviceTypes(int deviceIndex, IEnumerable<BLEType> devices);

        // BLE
        bool[] GetBLEChannelMap(int deviceIndex);
        /// <summary>
        /// The channel map is passed as one bool per channel, the same shape GetBLEChannelMap
        /// returns.
        /// </summary>
        void SetBLEChannelMap(int deviceIndex, bool[] bitMask);

        void DisconnectSensor(ILinkSensorBridge sensor);
    }
}
