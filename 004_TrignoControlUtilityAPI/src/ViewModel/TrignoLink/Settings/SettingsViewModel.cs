/*
 * Backs the link settings dialog, with one LinkDeviceSettingsViewModel per service device and the
 * first one preselected. Saving any device raises its OnSaveSettings event, which closes the
 * dialog through the same CloseRequested path as the close command. DialogResult is true in either
 * case.
 */
using System.Windows.Input;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using Microsoft.Extensions.Logging;
using TrignoControlUtility_API.Service.TrignoLink;

namespace TrignoControlUtility_API.ViewModel.TrignoLink.Settings
{
    internal class SettingsViewModel : PropertyChangedBase, IDialogViewModel
    {
        private LinkDeviceSettingsViewModel _selectedDevice;

        public event EventHandler CloseRequested;

        public SettingsViewModel(ILogger logger, ITrignoLinkService service)
        {
            // Each device view model loads its channel map from the service in its constructor.
            // Building this dialog model therefore reads every device's map once.
            Devices = service.Devices
                .Select(d => new LinkDeviceSettingsViewModel(logger, service, d.DeviceIndex))
                .ToArray();

            foreach(var device in Devices)
                device.OnSaveSettings += OnCloseWindow;

            // SelectedDevice is null when the service lists no devices.
            SelectedDevice = Devices.FirstOrDefault();

            CloseCommand = new DelegateCommand(OnClose);
        }

        #region IDialogView Members

        public string DialogTitle => Properties.Resources.LinkSettings;

        public bool DialogResult => true;

        #endregion

        public LinkDeviceSettingsViewModel[] Devices { get; }

        public LinkDeviceSettingsViewModel SelectedDevice
        {
            get => _selectedDevice;

            set => SetProperty(ref _selectedDevice, value);
        }

        public ICommand CloseCommand { get; }

        private void OnCloseWindow(object sender, EventArgs e)
        {
            OnClose(e);
        }

        private void OnClose(object obj)
        {
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
