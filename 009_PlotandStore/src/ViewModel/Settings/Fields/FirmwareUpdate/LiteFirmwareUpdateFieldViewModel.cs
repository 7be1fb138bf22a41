/*
 * Backs the firmware update field for the lite device in the same way as the link field. It lists
 * the available lite versions, shows the first lite entry from the shared error table, and raises
 * LiteFirmwareUpdateEvent with the selected version unless the API pipeline is busy. It subscribes
 * the inherited DataSourceErrorUpdateView to the shared error notification rather than overriding
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SolmeLix.DataSources.FirmwareVersions.LiteFirmwareVersions;
using SolmeLix.EvrelixDevices;
using SolmeLix.Utils;
using EldaDex.API;
using IxdaVik.MVVM.Overlay;
using Plot_and_Store.ViewModel.MainViewTab;

namespace Plot_and_Store.ViewModel.Settings.Fields.FirmwareUpdate
{
    /// <summary>
    /// Field for when the lite firmware is getting updated.
    /// </summary>
    internal class LiteFirmwareUpdateFieldViewModel : FirmwareUpdateFieldViewModel
    {
        /// <inheritdoc cref="LiteFirmwareUpdateEvent"/>
        public event System.EventHandler<LiteFirmwareVersion> LiteFirmwareUpdateEvent;
        
        private readonly ApiPipelineBridge _apiBridge;
        private readonly OverlayViewModel _overlay;

        /// <inheritdoc cref="LiteFirmwareUpdateFieldViewModel"/>
        internal LiteFirmwareUpdateFieldViewModel(ApiPipelineBridge apiBridge, OverlayViewModel overlay)
        {
            _apiBridge = apiBridge;
            _overlay = overlay;
            FirmwareVersions = LiteFirmwareVersions.GetAvailableLiteFirmwareVersions();
            
            // The indexer requires a Lite entry in the shared table and throws if there is none;
            // an empty list sets no error.
            List<DataSourceError> dataSourceErrors = MainTabsViewModel.DataSourceErrors[SourceType.Lite];
            DataSourceError = dataSourceErrors.Count != 0 ? dataSourceErrors.FirstOrDefault() : null;
            MainTabsViewModel.DataSourceErrorNotifyViews += DataSourceErrorUpdateView;
        }

        /// <inheritdoc cref="FirmwareUpdateFieldViewModel.OnUpdateFirmware"/>
        protected override void OnUpdateFirmware(object obj)
        {
            // While the pipeline is busy, a popup takes the place of the update request.
            if (_apiBridge.IsPipelineBusy)
            {
                _overlay.Show(PipelineBusyPopup("Lite"));
                return;
            }
            
            // Subscribers receive null when the selection is not a lite version, because of the as
            // cast.
            LiteFirmwareUpdateEvent?.Invoke(this, _selectedFirmwareVersion as LiteFirmwareVersion);
        }
    }
}
