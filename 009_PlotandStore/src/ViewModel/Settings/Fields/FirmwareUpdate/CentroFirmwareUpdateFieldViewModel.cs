/*
 * Centro-specific firmware update field that loads the available Centro firmware version sets and
 * shows the first recorded Centro data source error. It also subscribes to later error
 * notifications. Pressing the update button shows a busy popup when the pipeline is busy.
 * Otherwise it raises CentroFirmwareUpdateEvent with the selected version for a listener to act
 * on.
 */
using SolmeLix.DataSources.FirmwareVersions;
using SolmeLix.DataSources.FirmwareVersions.CentroFirmwareVersions;
using SolmeLix.EvrelixDevices;
using EldaDex.API;
using IxdaVik.MVVM.Overlay;
using Plot_and_Store.Properties;
using Plot_and_Store.ViewModel.MainViewTab;
using System;
using System.Linq;

namespace Plot_and_Store.ViewModel.Settings.Fields.FirmwareUpdate
{
    internal class CentroFirmwareUpdateFieldViewModel : FirmwareUpdateFieldViewModel
    {
        private readonly ApiPipelineBridge _apiBridge;
        private readonly OverlayViewModel _overlay;

        public event EventHandler<CentroFirmwareVersionSet> CentroFirmwareUpdateEvent;

        internal CentroFirmwareUpdateFieldViewModel(ApiPipelineBridge apiBridge, OverlayViewModel overlay)
        {
            _apiBridge = apiBridge;
            _overlay = overlay;

            FirmwareVersions = CentroFirmwareVersions.GetAvailableCentroFirmwareVersionSets();
            var errorList = MainTabsViewModel.DataSourceErrors[SourceType.CentroDevice];
            // The count check keeps an empty list as null, since FirstOrDefault alone would yield
            // the type's default value, which HasValue would treat as a real error.
            DataSourceError = errorList.Count == 0 ? null : errorList.FirstOrDefault();
            MainTabsViewModel.DataSourceErrorNotifyViews += DataSourceErrorUpdateView;
        }

        protected override void OnUpdateFirmware(object obj)
        {
            if (_apiBridge.IsPipelineBusy)
            {
                _overlay.Show(PipelineBusyPopup("Centro"));
                return;
            }

            // The cast yields null if the selection is not a CentroFirmwareVersionSet.
            CentroFirmwareUpdateEvent?.Invoke(this, _selectedFirmwareVersion as CentroFirmwareVersionSet);
        }
    }
}
