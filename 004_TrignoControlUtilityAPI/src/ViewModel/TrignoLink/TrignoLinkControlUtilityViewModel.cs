/*
 * Runs the link-device screen: it shows the service's devices, offers scan and settings commands
 * that work only while the application state is IDLE, and moves sensor selection and highlight in
 * response to pointer events. Scanning opens a scan-settings dialog first. If the user accepts, an
 * asynchronous scan sets the state to SCANNING, applies each device's scan mode, calls the service
 * and then restores IDLE. Every change to the shared State property makes both commands re-query
 * their CanExecute, so they stay disabled while a scan runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.Extensions;
using Microsoft.Extensions.Logging;
using TrignoControlUtility_API.Model;
using TrignoControlUtility_API.Model.TrignoLink;
using TrignoControlUtility_API.Service.TrignoLink;
using TrignoControlUtility_API.Utility.Enums;
using TrignoControlUtility_API.View.TrignoLink.UserControls.Settings;
using TrignoControlUtility_API.ViewModel.TrignoLink.Scanning;
using TrignoControlUtility_API.ViewModel.TrignoLink.Settings;

namespace TrignoControlUtility_API.ViewModel.TrignoLink;

internal class TrignoLinkControlUtilityViewModel
    : PropertyChangedBase, IControlUtilityViewModel
{
    private readonly DelegateCommand _scanCommand;

    private readonly ILogger _logger;
    private readonly IApplicationStateModel _appState;
    private readonly ITrignoLinkService _service;
    private readonly IScanSettingsService _scanSettingsService;

    private TrignoLinkDeviceViewModel? _focusedDevice;
    private ILinkSensorModel? _highlightedSensor;

    public TrignoLinkControlUtilityViewModel(
        ILogger logger,
        IApplicationStateModel appState,
        ITrignoLinkService service,
        IScanSettingsService scanSettingsService)
    {
        _logger = logger;
        _appState = appState;
        _service = service;
        _scanSettingsService = scanSettingsService;

        // The subscription goes through the weak event manager and listens only to State, so
        // OnAppStateChanged runs on every state transition.
        PropertyChangedEventManager.AddHandler(appState, OnAppStateChanged, nameof(IApplicationStateModel.State));

        // Takes the first device in the service list once, or null if the list is empty; after
        // that the focus changes only through the FocusedDevice setter.
        _focusedDevice = Devices.FirstOrDefault();
        _scanCommand = new DelegateCommand(OnScan, CanScan);
        _openSettingsCommand = new DelegateCommand(OpenSettings, CanOpenSettings);
    }

    public string DisplayName { get; } = TrignoControlUtility_API.Properties.Resources.TrignoLink;

    public ILinkSensorModel? HighlightedSensor
    {
        get => _highlightedSensor;
        // The setter does nothing while the state is IDLE, or when the value is null or
        // unselected, so the previous highlight stays. It raises no change notification for this
        // property; the sensors' IsHighlighted flags carry the change.
        private set
        {
            // Check for sequencing controls to follow the below UI logic
            if (_appState.State != ApplicationState.IDLE && (value is not null && value.IsSelected))
            {
                // Keep the IsHighlighted property in sync with the hot sensor
                if (_highlightedSensor is not null)
                {
                    // Clearing the old sensor before marking the new one keeps only one sensor
                    // highlighted through this setter, even when the same sensor is set again.
                    _highlightedSensor.IsHighlighted = false;
                }
                if (value is not null)
                {
                    _highlightedSensor = value;
                    _highlightedSensor.IsHighlighted = true;
                }
            }
        }
    }
    public TrignoLinkDeviceViewModel? FocusedDevice
    {
        get => _focusedDevice;
        set => SetProperty(ref _focusedDevice, value);
    }

    public List<TrignoLinkDeviceViewModel> Devices => _service.Devices;

    public ICommand ScanCommand => _scanCommand;

    public ICommand OpenSettingsCommand => _openSettingsCommand;

    private readonly DelegateCommand _openSettingsCommand;
    private SettingsView? _settingsView;

    /// <summary>
    /// Both the scan and settings commands require IDLE, so any other state greys them out.
    /// </summary>
    private bool CanScan(object arg) => _appState.State == ApplicationState.IDLE;

    private void OnScan(object arg)
    {
        var scanSettingsViewModel = new ScanSettingsViewModel(_logger, _service);
        _scanSettingsService.ShowDialog(scanSettingsViewModel);

        // Only scan if the user clicks Accept
        if (scanSettingsViewModel.DialogResult)
        {
            // The scan is not awaited, so the command returns at once. The error handler puts the
            // state back to IDLE so the commands can run again.
            ScanAsync().ExecuteSafeAsync(e =>
            {
                _logger.LogError(e, "Encountered error while scanning");
                _appState.State = ApplicationState.IDLE;
            });
        }
    }

    private bool CanOpenSettings(object arg) => _appState.State == ApplicationState.IDLE;
    private void OpenSettings(object commandParameter)
    {
        var settingsViewModel = new SettingsViewModel(_logger, _service);
        _settingsView = new SettingsView() { DataContext = settingsViewModel };
        _settingsView.ShowDialog();
    }

    private async Task ScanAsync()
    {
        try
        {
            // Set app state to scanning
            _appState.State = ApplicationState.SCANNING;

            // Set scan settings for each device before scanning
            foreach (var device in _service.Devices)
            {
                // Stops at the first failure. With two devices where the second returns false, the
                // first keeps its new device types, the scan never runs, the catch logs the error,
                // and the finally block restores IDLE.
                if (!device.SelectedScanMode.SetScanDeviceTypes(device.DeviceIndex, _service))
                {
                    throw new InvalidOperationException($"Failed to set scan device types for {device}");
                }
            }

            // Scan
            if (await _service.ScanAsync())
            {
                _logger.LogInformation("Successfully completed scan");
            }
            else
            {
                _logger.LogError("Failed to run scan: ScanAsync returned false");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Could not initate a scan");
        }
        finally
        {
            // Reached on success, on a false result and on an exception, so the commands are
            // re-enabled in every case.
            _appState.State = ApplicationState.IDLE;
        }
    }

    private void OnAppStateChanged(object sender, PropertyChangedEventArgs e)
    {
        // Force commands to re-evaluate (i.e. when settings are applied via CTU)
        _scanCommand.InvokeCanExecuteChanged();
        _openSettingsCommand.InvokeCanExecuteChanged();
    }

    public void OnSensorClicked(ILinkSensorModel sensor)
    {
        // Toggle 'is selected sensor' 
        // - the rest of the app state will be updated through event handlers, treat this as the point of truth
        sensor.IsSelected = !sensor.IsSelected;
    }

    public void OnSensorMouseOver(ILinkSensorModel sensor)
    {
        // Set the hot sensor as the front-rendered plot
        if (sensor.IsSelected)
        {
            // Mouse-over on an unselected sensor leaves the highlight unchanged, and the setter
            // also requires a non-IDLE state.
            HighlightedSensor = sensor;
        }
    }
}
