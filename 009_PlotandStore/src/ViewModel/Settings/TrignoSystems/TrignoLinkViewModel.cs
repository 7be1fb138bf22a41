/*
 * Builds the settings fields for the Trigno link station from the first system-info dictionary the
 * pipeline holds for TrignoLinkStation. These are an optional Link ID, an optional firmware
 * version and, always last, a firmware update field. Choosing a version in that field opens a
 * progress overlay built by the dependency factory. When that overlay requests close, the handler
 * first awaits a background scan through the API bridge, then rereads system info and swaps the
 * version field in place on the UI thread. It then publishes the link manager's error list through
 * a static event. The shared error notification from MainTabsViewModel keeps
 * DataSourceErrorsPresent in step.
 */
using SolmeLix.DataSources.FirmwareVersions.LinkFirmwareVersions;
using SolmeLix.EvrelixDevices;
using SolmeLix.Pipelines;
using SolmeLix.Utils;
using EldaDex.API;
using IxdaVik.BaseClasses;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;
using IxdaVik.MVVM.Overlay.ProgressBar;
using DevExpress.Data.Extensions;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Properties;
using Plot_and_Store.Service;
using Plot_and_Store.Utility.Factories;
using Plot_and_Store.ViewModel.MainViewTab;
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.Settings.Fields;
using Plot_and_Store.ViewModel.Settings.Fields.FirmwareUpdate;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;

namespace Plot_and_Store.ViewModel.Settings.TrignoSystems
{
    public class TrignoLinkViewModel : PropertyChangedBase, ITrignoDeviceViewModel
    {
        /// <summary>
        /// Static, so one subscriber receives the error lists from every instance after each
        /// firmware update overlay closes.
        /// </summary>
        public static event EventHandler<List<DataSourceError>> LinkDataSourceErrors;

        private ObservableCollection<IFieldViewModel> _fields = new();
        private Dictionary<string, string> _systemInfo;
        private readonly ApiPipelineBridge _apiBridge;
        private readonly Pipeline _pipeline;
        private readonly ILogger<TrignoLinkViewModel> _logger;
        private readonly TrignoLinkDependencyFactory _dependencyFactory;
        private readonly OverlayViewModel _overlay;
        private List<DataSourceError> _dataSourceErrors = new List<DataSourceError>();
        private bool _dataSourceErrorsPresent;

        /// <exception cref="InvalidOperationException"></exception>
        public TrignoLinkViewModel(
            ApiPipelineBridge apiBridge,
            ILogger<TrignoLinkViewModel> logger,
            TrignoLinkDependencyFactory dependencyFactory,
            OverlayViewModel overlay)
        {
            // The bridge is kept because OnFirmwareVersionChange runs a scan through it before
            // rereading system info.
            _apiBridge = apiBridge;
            _pipeline = apiBridge.EvrelixPipeline;
            _logger = logger;
            _dependencyFactory = dependencyFactory;
            _overlay = overlay;

            // Seeds the error flag from the shared table's link-station list and subscribes to
            // later updates of that table.
            _dataSourceErrors = MainTabsViewModel.DataSourceErrors[SourceType.TrignoLinkStation];
            DataSourceErrorsPresent = _dataSourceErrors.Count > 0;
            MainTabsViewModel.DataSourceErrorNotifyViews += DataSourceErrorUpdateView;

            // Throws when the pipeline has no link-station entry; otherwise only the first
            // dictionary in it is used.
            if (!_pipeline.DataSourceInfo.ContainsKey(SourceType.TrignoLinkStation))
                throw new InvalidOperationException("Cannot load Trigno Base information. Missing RF data source information.");
            _systemInfo = _pipeline.DataSourceInfo[SourceType.TrignoLinkStation][0];

            //Device of type TrignoLinkStation specific fields
            if (_systemInfo.TryGetValue("Link ID", out string? linkId))
            {
                _fields.Add(new ReadOnlyFieldViewModel(Resources.LinkID, linkId, true));
            }
            if (_systemInfo.TryGetValue("Current Firmware Version", out string? fwVersion))
            {
                // The label must match the one searched in OnFirmwareVersionChange; the value is
                // stored without trimming.
                _fields.Add(new ReadOnlyFieldViewModel(Resources.CurrentFirmwareVersion, fwVersion, true));
            }

            // Added unconditionally, so the update field is present even when neither ID nor
            // version key exists.
            LinkFirmwareUpdateFieldVM = new(apiBridge, _overlay);
            LinkFirmwareUpdateFieldVM.LinkFirmwareUpdateEvent += OnFirmwareUpdateEvent;
            _fields.Add(LinkFirmwareUpdateFieldVM);
        }


        public string Title { get { return Resources.TrignoLink; } }
        public ObservableCollection<IFieldViewModel> Fields
        {
            get { return _fields; }
            set { this.SetProperty(ref _fields, value); }
        }

        public bool DataSourceErrorsPresent
        {
            get { return _dataSourceErrorsPresent; }
            set { this.SetProperty(ref _dataSourceErrorsPresent, value); }
        }

        internal LinkFirmwareUpdateFieldViewModel LinkFirmwareUpdateFieldVM { get; }

        public void Load()
        {
            //Intentionally empty due to required design, even though this doesn't require any api-polling refreshes on the UI thread
        }


        /// <summary>
        /// The factory builds a progress overlay for the link manager and the chosen version.
        /// CloseRequested is subscribed before Show so that closing triggers the refresh. Any
        /// failure to build or show the overlay is logged and replaced by an error popup.
        /// </summary>
        private void OnFirmwareUpdateEvent(object? sender, LinkFirmwareVersion version)
        {
            try
            {
                ProgressBarOverlayViewModel fwUpdateVm = _dependencyFactory.GetLinkFwUpdateProgressBarOverlay(_pipeline.TrignoLinkManager, version);
                fwUpdateVm.CloseRequested += OnFirmwareVersionChange;
                _overlay.Show(fwUpdateVm);

            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Could not start firmware update");
                _overlay.Show(new PopupMessageOverlayViewModel(MessageState.Error, Resources.FirmwareUpdateError, Resources.CouldNotStartFirmwareUpdate, null));
            }
        }

        /// <summary>
        /// Runs when the progress overlay closes. It runs a scan in the background and awaits it,
        /// so the info read below reflects that scan.
        /// </summary>
        private async void OnFirmwareVersionChange(object? sender, EventArgs e)
        {
           // A failed scan is only logged; the handler still goes on to reread system info, which
           // then holds whatever the pipeline last stored.
           try
           {
               await Task.Run(
                    async () => { return await _apiBridge.ScanAsync(); }
               );
           }
           catch (Exception ex)
           {
               _logger.LogWarning(ex, "Scan after firmware update failed");
           }

            // Read after the scan has been awaited, so a successful scan's result is what gets
            // shown.
            _systemInfo = _pipeline.DataSourceInfo[SourceType.TrignoLinkStation][0];
            _systemInfo.TryGetValue("Current Firmware Version", out string? fwVersion);

            // Gives -1 when no field has the version label, in which case no field is replaced.
            int firmwareVersionFieldIndex = Fields.FindIndex(f => f.Name == Resources.CurrentFirmwareVersion);
            if (firmwareVersionFieldIndex != -1) //If for some reason the key doesn't exist, firmwareVersionFieldIndex will be -1 and will throw an exception
            {
                //This has to be done on the UI thread
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // Remove and insert at the same index keep the field's position; the change is
                    // made through the dispatcher.
                    Fields.RemoveAt(firmwareVersionFieldIndex);
                    Fields.Insert(firmwareVersionFieldIndex, new ReadOnlyFieldViewModel(Resources.CurrentFirmwareVersion, fwVersion ?? "", true));
                }));
            }

            // The error list comes from the link manager, and it is raised even when the field was
            // not found.
            _dataSourceErrors = _pipeline.TrignoLinkManager.GetDataSourceErrorStrings();
            LinkDataSourceErrors?.Invoke(this, _dataSourceErrors);
        }

        /// <summary>
        /// Updates without a link-station key leave the flag unchanged. Otherwise the flag is
        /// recomputed on the UI thread.
        /// </summary>
        private void DataSourceErrorUpdateView(object? sender, Dictionary<SourceType, List<DataSourceError>> dataSourceErrors)
        {
            if (dataSourceErrors.ContainsKey(SourceType.TrignoLinkStation))
            {
                _dataSourceErrors = dataSourceErrors[SourceType.TrignoLinkStation];
                //This has to be done on the UI thread
                Application.Current.Dispatcher.Invoke(() =>
                    DataSourceErrorsPresent = _dataSourceErrors.Count > 0
                );
            }
        }
    }
}
