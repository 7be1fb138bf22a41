/*
 * Shared base for firmware update settings fields. It holds the offered firmware versions and the
 * user's selection, and it exposes an update command that is enabled only once a version is
 * selected. It also keeps a nullable data source error along with its display text. Subclasses set
 * FirmwareVersions and DataSourceError, implement OnUpdateFirmware, and can hook
 * DataSourceErrorUpdateView to an error notification. PipelineBusyPopup builds the warning shown
 * when an update is refused because the device pipeline is busy.
 */
using SolmeLix.DataSources.FirmwareVersions;
using SolmeLix.EvrelixDevices;
using SolmeLix.Utils;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Properties;
using Plot_and_Store.Service;
using Plot_and_Store.Utility;
using Plot_and_Store.ViewModel.MainViewTab;
using Plot_and_Store.ViewModel.Overlay;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Plot_and_Store.ViewModel.Settings.Fields.FirmwareUpdate
{
    internal abstract class FirmwareUpdateFieldViewModel : PropertyChangedBase, IFieldViewModel
    {
        FirmwareUpdateTabViewModel.DataSourceErrorConvert _dataSourceErrorConvert = new FirmwareUpdateTabViewModel.DataSourceErrorConvert();
        protected FirmwareVersion _selectedFirmwareVersion;

        public string Name { get; } = Resources.UpdateFirmwareVersion;
        protected readonly DelegateCommand _firmwareUpdateCommand;
        protected abstract void OnUpdateFirmware(object obj);

        public FirmwareUpdateFieldViewModel()
        {
            // Although created in the base constructor, the delegate dispatches to the subclass
            // override of OnUpdateFirmware.
            _firmwareUpdateCommand = new DelegateCommand(OnUpdateFirmware, CanUpdateFirmware);
            FirmwareUpdateButtonContent = new ButtonContent(FirmwareUpdateCommand, Resources.FirmwareUpdate);
        }

        public IEnumerable<FirmwareVersion> FirmwareVersions { get; internal set; }

        public FirmwareVersion SelectedFirmwareVersion
        { 
            get => _selectedFirmwareVersion;

            set
            {
                if (SetProperty(ref _selectedFirmwareVersion, value))
                {
                    // Raised through the application dispatcher so the button's enabled state is
                    // re-evaluated on the UI thread, whichever thread sets the selection.
                    Application.Current.Dispatcher.Invoke(() => _firmwareUpdateCommand?.InvokeCanExecuteChanged());
                }
            }
        }

        public ICommand FirmwareUpdateCommand => _firmwareUpdateCommand;

        public ButtonContent FirmwareUpdateButtonContent { get; }

        private DataSourceError? _dataSourceError = null;

        public DataSourceError? DataSourceError
        {
            get => _dataSourceError;
            internal set
            {
                // DataSourceErrorString is derived from DataSourceError, so its change
                // notification is raised too, and only when the value actually changed.
                if (SetProperty(ref _dataSourceError, value))
                    RaisePropertyChanged(nameof(DataSourceErrorString));
            }
        }

        public String DataSourceErrorString
        {
            get
            {
                // No error maps to an empty string, so nothing is shown.
                if (!DataSourceError.HasValue)
                    return String.Empty;
                return _dataSourceErrorConvert.ToString(DataSourceError.Value);
            }
        }

        protected bool CanUpdateFirmware(object e) => SelectedFirmwareVersion != null;

        protected virtual void DataSourceErrorUpdateView(object sender, Dictionary<SourceType, List<DataSourceError>> dataSourceErrors)
        {
            // Reads only the RFDevice entry; when the dictionary has no such key, the current
            // error is left as it was.
            if (dataSourceErrors.TryGetValue(SourceType.RFDevice, out List<DataSourceError> rfDataSourceErrors))
            { 
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // An empty list clears the error to null rather than letting FirstOrDefault
                    // produce the type's default value.
                    DataSourceError? result = rfDataSourceErrors.Count == 0 ? null : rfDataSourceErrors.FirstOrDefault();
                    DataSourceError = result;
                    return result;
                });
            }
        }

        /// <summary>
        /// The device type name fills the placeholder in the localized title, for example "Centro"
        /// when called from the Centro subclass.
        /// </summary>
        protected static PopupMessageOverlayViewModel PipelineBusyPopup(String deviceType) => new PopupMessageOverlayViewModel(MessageState.Warning,
                        title: string.Format(Resources.UnableToPerform0FirmwareUpdate, deviceType),
                        errorMessage: Resources.TheDeviceIsCurrentlyInUsePleaseWaitForTheDeviceToReturnToAnAvailableState);
    }
}
