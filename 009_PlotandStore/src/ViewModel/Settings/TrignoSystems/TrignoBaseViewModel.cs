/*
 * Builds the settings fields for the RF base station from the first system-info dictionary the
 * pipeline holds for TrignoBaseStation. The device variant is chosen by which ID key is present,
 * checked in order: Base ID, Centro ID, Dongle ID. The Centro and Dongle variants get a firmware
 * update field whose event opens a progress overlay built by the dependency factory. When that
 * overlay requests close, the view model rereads system info and replaces the firmware version
 * field in place on the UI thread. It then publishes the RF manager's error list through a static
 * event and hides the overlay. A subscription to MainTabsViewModel's shared error notification
 * keeps DataSourceErrorsPresent current, and Load polls the frequency and erase fields.
 */
using SolmeLix.DataSources.FirmwareVersions.CentroFirmwareVersions;
using SolmeLix.EvrelixDevices;
using SolmeLix.Pipelines;
using SolmeLix.Utils;
using EldaDex.API;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;
using IxdaVik.MVVM.Overlay.ProgressBar;
using DevExpress.Data.Extensions;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Service;
using Plot_and_Store.Utility.Factories;
using Plot_and_Store.ViewModel.MainViewTab;
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.Settings.Fields;
using Plot_and_Store.ViewModel.Settings.Fields.FirmwareUpdate;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Plot_and_Store.Properties;

namespace Plot_and_Store.ViewModel.Settings.TrignoSystems
{
    public class TrignoBaseViewModel : PropertyChangedBase, ITrignoDeviceViewModel
    {
        /// <summary>
        /// Static, so a subscriber receives the error lists raised by every instance. Each list is
        /// raised after a firmware update overlay closes.
        /// </summary>
        public static event EventHandler<List<DataSourceError>> RfDataSourceErrors;

        /// <summary>
        /// Used both to create the firmware version field and later to find it by Name in
        /// OnFirmwareVersionChange. Both uses must yield the same text, or the refresh finds no
        /// field.
        /// </summary>
        private static string _currentFirmwareVersionLabel => Resources.CurrentFirmwareVersion;

        private ObservableCollection<IFieldViewModel> _fields = new();
        private readonly IEnumerable<IDependOnApiState> _apiDependentFields;
        private bool _isRefreshApiDependentFieldsButtonVisible;
        private Pipeline _pipeline;
        private Dictionary<string, string> _systemInfo;
        private readonly ILogger<TrignoBaseViewModel> _logger;
        private readonly TrignoBaseDependencyFactory _dependencyFactory;
        private readonly OverlayViewModel _overlay;
        private List<DataSourceError> _dataSourceErrors = new List<DataSourceError>();
        private bool _dataSourceErrorsPresent;

        /// <summary>
        /// Stays "" when the system info has none of the three ID keys.
        /// </summary>
        public string Title { get; } = "";

        public TrignoBaseViewModel(
            ApiPipelineBridge apiBridge,
            FrequencySetFieldViewModel freqSetField,
            EraseDeviceMemoryFieldViewModel eraseDeviceMemField,
            ILogger<TrignoBaseViewModel> logger,
            TrignoBaseDependencyFactory dependencyFactory,
            OverlayViewModel overlay)
        {
            _pipeline = apiBridge.EvrelixPipeline;
            _logger = logger;
            _dependencyFactory = dependencyFactory;
            _overlay = overlay;
            Title = "";
            // Seeds the error flag from the shared per-source table, so two stored base-station
            // errors make DataSourceErrorsPresent true. It then subscribes to later updates of
            // that table.
            _dataSourceErrors = MainTabsViewModel.DataSourceErrors[SourceType.TrignoBaseStation];
            DataSourceErrorsPresent = _dataSourceErrors.Count > 0;
            MainTabsViewModel.DataSourceErrorNotifyViews += DataSourceErrorUpdateView;

            // Throws when the pipeline has no base-station entry; otherwise only the first
            // dictionary in that entry is read.
            if (!_pipeline.DataSourceInfo.ContainsKey(SourceType.TrignoBaseStation))
                throw new InvalidOperationException("Cannot load Trigno Base information. Missing RF data source information.");
            _systemInfo = _pipeline.DataSourceInfo[SourceType.TrignoBaseStation][0];

            // Stays null for the Base ID variant, or when no ID key matches; in both cases no
            // firmware update field is added.
            FirmwareUpdateFieldViewModel? fwUpdateField = null;

            //Devices of type TrignoBaseStation
            if (_systemInfo.TryGetValue("Base ID", out string? baseId))
            {
                // Base ID is checked first, so a dictionary that also holds Centro ID or Dongle ID
                // is still shown as a base station, without an update field.
                _fields.Add(new ReadOnlyFieldViewModel(Resources.System, Resources.TrignoBaseStation, false));
                _fields.Add(new ReadOnlyFieldViewModel(Resources.BaseID, baseId, true));

                Title = Resources.TrignoBaseStation;
            }
            //Devices of type TrignoCentro
            else if (_systemInfo.TryGetValue("Centro ID", out string? centroId))
            {
                _fields.Add(new ReadOnlyFieldViewModel(Resources.CentroID, centroId, true));

                Title = Resources.TrignoCentro;
                // The update field is exposed through the internal property, and its event is
                // wired to open the Centro progress overlay.
                CentroFirmwareUpdateFieldVM = new(apiBridge, _overlay);
                fwUpdateField = CentroFirmwareUpdateFieldVM;
                CentroFirmwareUpdateFieldVM.CentroFirmwareUpdateEvent += OnCentroFirmwareUpdateEvent;
            }
            //Backwards compatibility system info key for the dongle ID
            else if (_systemInfo.TryGetValue("Dongle ID", out string? dongleId))
            {
                _fields.Add(new ReadOnlyFieldViewModel(Resources.DongleID, dongleId, true));
                Title = Resources.TrignoLiteDongle;
                LiteFirmwareUpdateFieldVM = new(apiBridge, _overlay);
                fwUpdateField = LiteFirmwareUpdateFieldVM;
                LiteFirmwareUpdateFieldVM.LiteFirmwareUpdateEvent += OnLiteFirmwareUpdateEvent;
            }

            // The version text is trimmed here, but the replacement written after an update is
            // not, so " 1.2 " would show first as "1.2" and later untrimmed.
            if (_systemInfo.TryGetValue("Current Firmware Version", out string? fwVersion))
            {
                _fields.Add(new ReadOnlyFieldViewModel(_currentFirmwareVersionLabel, fwVersion.Trim(), true));
            }

            if (fwUpdateField != null)
            {
                _fields.Add(fwUpdateField);
            }

            // The resulting order is ID fields, firmware version, update field, then frequency and
            // erase fields. OnFirmwareVersionChange reinserts the version field at its found
            // index, so this order is kept.
            _fields.Add(freqSetField);
            _fields.Add(eraseDeviceMemField);

            // Only these two fields are polled by RefreshApiDependentFields; the ID, version and
            // update fields are never refreshed there.
            _apiDependentFields = new IDependOnApiState[] { freqSetField, eraseDeviceMemField };
            RefreshApiDependentFieldsCommand = new DelegateCommand(RefreshApiDependentFields);
        }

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

        internal CentroFirmwareUpdateFieldViewModel CentroFirmwareUpdateFieldVM { get; }
        internal LiteFirmwareUpdateFieldViewModel LiteFirmwareUpdateFieldVM { get; }

        public bool IsRefreshApiDependentFieldsButtonVisible
        {
            get { return _isRefreshApiDependentFieldsButtonVisible; }
            private set { this.SetProperty(ref _isRefreshApiDependentFieldsButtonVisible, value); }
        }
        public ICommand RefreshApiDependentFieldsCommand { get; }

        public void Load()
        {
            RefreshApiDependentFields();
        }


        /// <summary>
        /// Pulls each field's API state and ORs the busy flags, so frequency not busy and erase
        /// busy gives true and shows the refresh button. The unused parameter lets the method serve
        /// both as the command delegate and as a plain call from Load.
        /// </summary>
        private void RefreshApiDependentFields(object? obj = null)
        {
            bool anyApiBusy = false;
            foreach (IDependOnApiState apiDependentField in _apiDependentFields)
            {
                apiDependentField.PullApiState();
                anyApiBusy |= apiDependentField.IsApiBusy;
            }

            IsRefreshApiDependentFieldsButtonVisible = anyApiBusy;
        }



        /// <summary>
        /// The factory builds a progress overlay for the RF manager and the chosen firmware set.
        /// CloseRequested is subscribed before Show, so closing the overlay triggers the version
        /// refresh. Any exception from the factory or Show is logged, and an error popup is shown
        /// instead.
        /// </summary>
        private void OnCentroFirmwareUpdateEvent(object? sender, CentroFirmwareVersionSet firmwareSet)
        {
            try
            {
                ProgressBarOverlayViewModel fwUpdateVm = _dependencyFactory.GetCentroFirmwareUpdateProgressBarOverlay(_pipeline.TrignoRfManager, firmwareSet);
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
        /// Same flow as the Centro handler, but for a single Lite firmware version.
        /// </summary>
        private void OnLiteFirmwareUpdateEvent(object? sender, SolmeLix.DataSources.FirmwareVersions.LiteFirmwareVersions.LiteFirmwareVersion firmwareVersion)
        {
            try
            {
                ProgressBarOverlayViewModel fwUpdateVm = _dependencyFactory.GetLiteFirmwareUpdateProgressBarOverlay(_pipeline.TrignoRfManager, firmwareVersion);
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
        /// Runs when a progress overlay requests close. It rereads the first base-station
        /// dictionary; a missing version key yields an empty string in the rebuilt field.
        /// </summary>
        private void OnFirmwareVersionChange(object? sender, EventArgs e)
        {
            _systemInfo = _pipeline.DataSourceInfo[SourceType.TrignoBaseStation][0];

            _systemInfo.TryGetValue("Current Firmware Version", out string? fwVersion);

            // FindIndex gives -1 when no field carries the label, for example when the system info
            // had no version key at construction; in that case nothing is replaced.
            int firmwareVersionFieldIndex = Fields.FindIndex(f => f.Name == _currentFirmwareVersionLabel);
            if (firmwareVersionFieldIndex != -1) //If for some reason the key doesn't exist, firmwareVersionFieldIndex will be -1 and will throw an exception
            {
                //This has to be done on the UI thread
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // Removing and inserting at the same index keeps the field's position in the
                    // list.
                    Fields.RemoveAt(firmwareVersionFieldIndex);
                    Fields.Insert(firmwareVersionFieldIndex, new ReadOnlyFieldViewModel(_currentFirmwareVersionLabel, fwVersion ?? "", true));
                }));
            }

            _dataSourceErrors = _pipeline.TrignoRfManager.GetDataSourceErrorStrings();
            RfDataSourceErrors?.Invoke(this, _dataSourceErrors);

            // Detaches from the closed overlay before hiding it, so that overlay instance cannot
            // trigger this handler again.
            if (sender is IOverlayContent overlayContent)
                overlayContent.CloseRequested -= OnFirmwareVersionChange;

            _overlay.Hide();
        }

        /// <summary>
        /// Updates that lack a base-station key are ignored and leave the previous flag. Otherwise
        /// the flag is recomputed from the new list on the UI thread.
        /// </summary>
        private void DataSourceErrorUpdateView(object? sender, Dictionary<SourceType, List<DataSourceError>> dataSourceErrors)
        {
            if (dataSourceErrors.ContainsKey(SourceType.TrignoBaseStation))
            {
                _dataSourceErrors = dataSourceErrors[SourceType.TrignoBaseStation];
                //This has to be done on the UI thread
                Application.Current.Dispatcher.Invoke(() =>
                    DataSourceErrorsPresent = _dataSourceErrors.Count > 0
                );
            }
        }
    }
}
