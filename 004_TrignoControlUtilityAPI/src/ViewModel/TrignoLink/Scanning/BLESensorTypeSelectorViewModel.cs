/*
 * Selector for the BLE scan mode. Its mode label comes from ScanModeHelper and its type list from
 * BLETypeHelper, while the base class keeps the selection. Loading reads the device's current BLE
 * types from the service, and saving writes the selected enum values back for the same device
 * index.
 */
using TrignoControlUtility_API.Service.TrignoLink;
using TrignoControlUtility_API.Utility.TrignoLink.Enums;
using TrignoControlUtility_API.ViewModel.TrignoLink.Scanning.Abstract;

namespace TrignoControlUtility_API.ViewModel.TrignoLink.Scanning
{
    internal class BLESensorTypeSelectorViewModel : BaseLinkSensorTypeSelector<BLEType>
    {
        private static readonly ScanModeHelper _scanModeHelper = new ScanModeHelper();

        public BLESensorTypeSelectorViewModel()
            : base(_scanModeHelper.ToString(ScanMode.BLE), new BLETypeHelper()) { }

        public override void LoadInitialScanDeviceTypes(int deviceIndex, ITrignoLinkService service)
        {
            SetSelectedScanTypes(service.GetBleScanDeviceTypes(deviceIndex));
        }

        public override bool SetScanDeviceTypes(int deviceIndex, ITrignoLinkService service)
        {
            return service.SetScanDeviceTypes(deviceIndex, SelectedEnumTypes);
        }
    }
}
