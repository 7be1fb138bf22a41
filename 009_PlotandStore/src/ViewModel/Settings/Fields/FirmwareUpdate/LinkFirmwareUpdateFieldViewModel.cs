/*
 * Backs the firmware update field for the link device. It lists the available link firmware
 * versions, shows the first link entry from the shared data-source error table, and raises
 * LinkFirmwareUpdateEvent with the chosen version. An update is refused with a popup while the API
 * pipeline is busy. Changes to the error table arrive through a static notification that this
 * instance subscribes to at construction.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SolmeLix.DataSources.FirmwareVersions.LinkFirmwareVersions;
using SolmeLix.EvrelixDevices;
using SolmeLix.Utils;
using EldaDex.API;
using IxdaVik.MVVM.Overlay;
using Plot_and_Store.ViewModel.MainViewTab;

namespace Plot_and_Store.ViewModel.Settings.Fields.FirmwareUpdate
{
    /// <summary>
    /// Field for when the link firmware is getting updated.
    /// </summary>
    internal class LinkFirmwareUpdateFieldViewModel : FirmwareUpdateFieldViewModel
    {
        /// <inheritdoc cref="LinkFirmwareUpdateEvent"/>
        public event System.EventHandler<LinkFirmwareVersion> LinkFirmwareUpdateEvent;
        
        private readonly ApiPipelineBridge _apiBridge;
        private readonly OverlayViewModel _overlay;

        /// <inheritdoc cref="LinkFirmwareUpdateFieldViewModel"/>
        internal LinkFirmwareUpdateFieldViewModel(ApiPipelineBridge apiBridge, OverlayViewModel overlay)
        {
            _apiBridge = apiBridge;
            _overlay = overlay;
            FirmwareVersions = LinkFirmwareVersions.GetAvailableLinkFirmwareVersions();
            
            // The indexer requires a Link entry in the shared table and throws
            // KeyNotFoundException if there is none; an empty list leaves no error to show.
            List<DataSourceError> dataSourceErrors = MainTabsViewModel.DataSourceErrors[SourceType.Link];
            DataSourceError = dataSourceErrors.Count != 0 ? dataSourceErrors.FirstOrDefault() : null;
            MainTabsViewModel.DataSourceErrorNotifyViews += DataSourceErrorUpdateView;
        }

        /// <inheritdoc cref="FirmwareUpdateFieldViewModel.OnUpdateFirmware"/>
        protected override void OnUpdateFirmware(object obj)
        {
            // A busy pipeline blocks the request and shows a popup instead of raising the event.
            if (_apiBridge.IsPipelineBusy)
            {
                _overlay.Show(PipelineBusyPopup("Link"));
                return;
            }
            
            // The as cast yields null when the selected version is not a link version, and
            // subscribers then receive null.
            LinkFirmwareUpdateEvent?.Invoke(this, _selectedFirmwareVersion as LinkFirmwareVersion);
        }
        /// <inheritdoc cref="FirmwareUpdateFieldViewModel.DataSourceErrorUpdateView"/>
        protected override void DataSourceErrorUpdateView(object sender,
            Dictionary<SourceType, List<DataSourceError>> dataSourceErrors)
        {
            // Notifications without a Link entry are ignored, so the current error stays; the
            // property is set through the dispatcher so the change happens on the UI thread.
            if (dataSourceErrors.TryGetValue(SourceType.Link, out List<DataSourceError> linkDataSourceErrors))
            {
                Application.Current.Dispatcher.Invoke(
                    () => 
                    {
                        DataSourceError = linkDataSourceErrors.Count != 0 ? linkDataSourceErrors.FirstOrDefault() : null;
                        return DataSourceError;
                    });
            }
        }
    }
}
