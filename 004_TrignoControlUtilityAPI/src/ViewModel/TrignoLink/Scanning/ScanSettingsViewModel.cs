/*
 * Backs the scan settings dialog. It takes an array snapshot of the service's devices, selects the
 * first one and watches each device's CanScan. The start command is enabled only while every
 * device can scan, and the tooltip flag is its inverse. Starting sets DialogResult to true before
 * raising CloseRequested, while closing raises CloseRequested alone, so the dialog host can tell
 * the two apart by DialogResult.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using Microsoft.Extensions.Logging;
using TrignoControlUtility_API.Service.TrignoLink;

namespace TrignoControlUtility_API.ViewModel.TrignoLink.Scanning
{
    internal class ScanSettingsViewModel : PropertyChangedBase, IScanSettingsViewModel, IDialogViewModel
    {
        private readonly ILogger _logger;
        private readonly DelegateCommand _startScanCommand;

        private TrignoLinkDeviceViewModel _selectedDevice;
        private ITrignoLinkService _service;

        public event EventHandler CloseRequested;

        public event EventHandler RaiseAppStateScanning;
        public event EventHandler RaiseAppStateIdle;

        public string DialogTitle { get; } = Properties.Resources.TrignoLinkScanSettings;


        internal ScanSettingsViewModel(ILogger logger, ITrignoLinkService linkService)
        {
            _logger = logger;
            _service = linkService;

            Devices = linkService.Devices.ToArray();

            // Whenever any device's CanScan changes, this handler refreshes both the start command
            // and the tooltip flag.
            foreach (var device in Devices)
                PropertyChangedEventManager.AddHandler(device, OnCanScanChanged, nameof(TrignoLinkDeviceViewModel.CanScan));

            // FirstOrDefault leaves SelectedDevice null when the service has no devices. With no
            // devices, Any returns false, so scanning is allowed.
            SelectedDevice = Devices.FirstOrDefault();

            _startScanCommand = new DelegateCommand(OnScan, CanStartScan);
            CloseCommand = new DelegateCommand(OnClose);
        }

        public ICommand CloseCommand { get; }
        public TrignoLinkDeviceViewModel SelectedDevice { get => _selectedDevice; set => SetProperty(ref _selectedDevice, value); }
        public TrignoLinkDeviceViewModel[] Devices { get; }

        public bool IsScanButtonToolTipVisible => Devices.Any(d => !d.CanScan);

        #region IDialogViewModel Members

        public bool DialogResult { get; private set; }

        #endregion

        public ICommand StartScanCommand => _startScanCommand;

        private bool CanStartScan(object arg)
        {
            return !IsScanButtonToolTipVisible;
        }

        private async void OnScan(object obj)
        {
            DialogResult = true;
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }

        private void OnCanScanChanged(object? sender, PropertyChangedEventArgs e)
        {
            // The null check covers a CanScan change that is raised before the constructor has
            // created the command.
            _startScanCommand?.InvokeCanExecuteChanged();
            RaisePropertyChanged(nameof(IsScanButtonToolTipVisible));
        }

        private void OnClose(object obj)
        {
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
