/*
 * Service-level contract for link devices. It keeps the list of device view models and runs scans.
 * It reads and writes the ANT or BLE scan types and the BLE channel map for each device index,
 * matching the bridge's methods.
 */
using TrignoControlUtility_API.Utility.TrignoLink.Enums;
using TrignoControlUtility_API.ViewModel.TrignoLink;

namespace TrignoControlUtility_API.Service.TrignoLink
{
    internal interface ITrignoLinkService : IBridgeService
    {
        List<TrignoLinkDeviceViewModel> Devices { get; }

        Task<bool> ScanAsync();
        IEnumerable<ANTType> GetAntScanDeviceTypes(int deviceIndex);
        IEnumerable<BLEType> GetBleScanDeviceTypes(int deviceIndex);
        bool SetScanDeviceTypes(int deviceIndex, IEnumerable<BLEType> types);
        /// <summary>
        /// Overloads are chosen by the element type of the sequence passed in.
        /// </summary>
        bool SetScanDeviceTypes(int deviceIndex, IEnumerable<ANTType> types);
        void AddDevice(TrignoLinkDeviceViewModel device);
        bool[] GetBLEChannelMap(int deviceIndex);
        void SetBLEChannelMap(int deviceIndex, bool[] bitMask);
    }
}
