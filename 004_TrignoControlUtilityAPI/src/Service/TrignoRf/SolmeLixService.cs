using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using TrignoControlUtility_API.Bridge.TrignoRf;
using TrignoControlUtility_API.Bridge.TrignoRf.EventArguments;
using TrignoControlUtility_API.Model;
using TrignoControlUtility_API.Model.TrignoRf;
using TrignoControlUtility_API.Utility.Enums;
using TrignoControlUtility_API.Utility.TrignoRf.EventArguments;
using TrignoControlUtility_API.ViewModel;
using TrignoControlUtility_API.ViewModel.TrignoRf;
using TrignoControlUtility_API.ViewModel.TrignoRf.Pairing;

namespace TrignoControlUtility_API.Service.TrignoRf
{
    /// <summary>
    /// Trigno RF Service API
    /// </summary>
    internal class SolmeLixService : IBridgeService
    {
        private const bool DO_CONTINUOUS_PAIRING = true;

        public event EventHandler? RecoveryScanInitiated;
        public event EventHandler<SensorAddedEventArgs>? SensorAdded;
        public event EventHandler<SensorsAddedEventArgs>? SensorsAdded;
        public event EventHandler<SensorPairedEventArgs>? SensorPaired;
        public event EventHandler<SensorPairInitiatedEventArgs>? SensorPairInitiated;

        private readonly ApplicationStateModel _applicationState;
        private readonly IRfBridge _bridge;

        private ICollection<TrignoRfSensorModel> _sensors;

        /// <summary>
        /// The TrignoRfService constructor
        /// </summary>
        /// <param name="apiBridge">The API Bridge object</param>
        /// <param name="applicationState">The application state</param>
        /// <param name="calibrationService">The calibration service.</param>
        /// <param name="numSlots">The number of sensor slots.</param>
        public SolmeLixService(
            IRfBridge apiBridge,
            ApplicationStateModel applicationState,
            CalibrationService calibrationService,
            int numSlots)
        {
            _applicationState = applicationState;
            _sensors = new List<TrignoRfSensorModel>();

            CalibrationService = calibrationService;
            NumSlots = numSlots;

            apiBridge.RecoveryScanInitiated += (sender, e) => RecoveryScanInitiated?.Invoke(
                this,
                EventArgs.Empty);

            apiBridge.SensorScanCompleted += OnSensorScanCompleted;
            apiBridge.StreamingStateChanged += OnStreamingStateChanged;
            _bridge = apiBridge;
        }

        /// <summary>
        /// Gets the calibration service.
        /// </summary>
        /// <value>
        /// The calibration service.
        /// </value>
        public CalibrationService CalibrationService { get; }

        public int NumSlots { get; }

        /// <summary>
        /// Continuously initiate pairings until user cancels.
        /// </summary>
        public void Pair()
        {
    	    // Each loop round asks for the next sensor number; once every slot is taken the dialog
    	    // says only re-adding is allowed, so a full list still lets existing sensors be
    	    // re-paired.
    	    PairAsync(() =>
            {
                PairingViewModel pairModel = _sensors.Count == NumSlots
                    ? new PairingViewModel(Properties.Resources.MaximumNumberOfConnectedSensorsReachedReAddingAllowedOnly)
                    : new PairingViewModel();

                // The task result drives PairAsync: a negative number ends the loop, and zero or
                // above triggers a pair attempt.
                return _bridge!.GetNextSensorNumber(pairModel);
            });
        }
        
        /// <summary>
        /// PowerSensorsOff
        /// </summary>
        public async Task<bool> PowerSensorsOffAsync()
        {
            return await _bridge!.PowerSensorsOffAsync();
        }
    
        /// <summary>
        /// Sort Sensors by name
        /// </summary>
        public void SortSensorsByName()
        {
            // The sorted copy replaces the list, so later adds and removes act on the sorted list.
            List<TrignoRfSensorModel> sensorList = _sensors.OrderBy(r => r.SensorName).ToList();
            _sensors = sensorList;

            _bridge!.Sensors.OrderBy(s => s.SensorName);
        }

        /// <summary>
        /// Initiates a scan for sensors.
        /// </summary>
        public async Task ScanAsync()
        {
            // The state is set before awaiting the bridge, so a scan-completed event raised during
            // the call already sees SCANNING.
            _applicationState.State = ApplicationState.SCANNING;
            await _bridge!.ScanAsync();
        }

        /// <summary>
        /// Stop the pairing process (if pairing mode has been initiated).
        /// </summary>
        public async void StopPairing()
        {
            // Async void: exceptions from cancellation are not returned to the caller.
            await _bridge!.CancelPairAsync();
        }

        /// <summary>
        /// Adds the sensor.
        /// </summary>
        /// <param name="sensorBridge">The sensor data.</param>
        /// <returns>The added sensor model.</returns>
        private TrignoRfSensorModel AddSensor(IRfSensorBridge sensorBridge)
        {
            TrignoRfSensorModel sensor = new(_applicationState, sensorBridge, CalibrationService);
            // Every sensor in the list stays subscribed to apply-to-all; removal and replacement
            // must unsubscribe to avoid duplicate handlers.
            sensor.ConfigurationService.ApplyConfigurationToAll += OnApplyConfigurationToAll;
            _sensors.Add(sensor);
            return sensor;
        }

        /// <summary>
        /// Adds or updates the paired sensor.
        /// </summary>
        /// <param name="sensorBridge">The sensor.</param>
        private void AddPairedSensor(IRfSensorBridge sensorBridge)
        {
            // Sensors are matched by SensorId, so a re-paired sensor keeps its existing model and
            // view model and only its bridge data changes.
            bool didReplaceSensor = false;

            // If the sensor already exists, the app will replace it.
            foreach (TrignoRfSensorModel sensor in _sensors)
            {
                if (sensor.SensorId == sensorBridge.SensorId)
                {
                    // The handler is detached before SensorData is set and attached again
                    // afterwards, since ConfigurationService may differ once the data changes;
                    // without this the old service would stay subscribed.
                    if (sensor.ConfigurationService is not null)
                    {
                        sensor.ConfigurationService.ApplyConfigurationToAll -= OnApplyConfigurationToAll;
                    }

                    sensor.SensorData = sensorBridge;

                    if (sensor.ConfigurationService is not null)
                    {
                        sensor.ConfigurationService.ApplyConfigurationToAll += OnApplyConfigurationToAll;
                    }

                    didReplaceSensor = true;
                    break;
                }
            }

            // If it is a new sensor, we will add it to the sensor list.
            if (!didReplaceSensor)
            {
                // SensorAdded is raised only for a new sensor; SensorPaired is raised in both
                // cases.
                SensorAdded?.Invoke(this, new SensorAddedEventArgs(new TrignoRfSensorViewModel(
                    _applicationState,
                    AddSensor(sensorBridge))));
            }

            // Update the sensors info.
            SensorPaired?.Invoke(this, new SensorPairedEventArgs(sensorBridge.SensorNumber));
        }

        /// <summary>
        /// Determines whether the sensor data has valid sensor firmware (with backwards compatibility for legacy firmware).
        /// </summary>
        /// <param name="sensorBridge">The sensor bridge.</param>
        /// <returns>
        ///   <c>true</c> if the sensor data results in valid sensor firmware; otherwise, <c>false</c>.
        /// </returns>
        private bool HasValidSensorFirmware(IRfSensorBridge sensorBridge)
        {
            // Returns true only when both parts parse and the major equals the given minimum major
            // with a lower minor; for example "60-28-..." against 60.29 is below, while "61-10" or
            // "59-99" pass, as does any version whose first two parts are not numbers.
            bool isBelowMinimumFirmware(string[] testFirmwareVersion, int minMajorFirmwareVersion, int minMinorFirmwareVersion)
            {
                return
                    int.TryParse(testFirmwareVersion[0], out int majorVersion) &&
                    int.TryParse(testFirmwareVersion[1], out int minorVersion) &&
                    majorVersion == minMajorFirmwareVersion &&
                    minorVersion < minMinorFirmwareVersion;
            }

            // The minimum sensor application version: major.minor (by sensor type)
            string[] sensorAppFirmwareVersion = sensorBridge.FirmwareVersion.Split('-');
            bool hasValidSensorFirmware = true;

            // A sensor is rejected only when this returns false; an unknown sensor type falls to
            // the default 40.44 rule.
            switch (sensorBridge.SensorType)
            {
                case (int)Utility.TrignoRf.Enums.TrignoSensorType.Avanti:
                    /////backwards compatibility checking for 60.29.xx or earlier Avanti firmware////
                    hasValidSensorFirmware = !isBelowMinimumFirmware(sensorAppFirmwareVersion, 60, 29);
                    break;
                default:
                    /////backwards compatibility checking for 40.44.xx or earlier firmware////
                    hasValidSensorFirmware = !isBelowMinimumFirmware(sensorAppFirmwareVersion, 40, 44);
                    break;
            }

            return hasValidSensorFirmware;
        }

        /// <summary>
        /// Pairs the sensor at the given channel. If not specified, Trigno Control Utility will attempt to pair as a new sensor.
        /// </summary>
        /// <param name="getSensorNumber">A sensor number function to initiate pairing with.</param>
        /// <param name="shouldScanOnFirstCancel">Whether scanning should be invoked on first pair cancellation (i.e. for Elite Mode switch).</param>
        private async void PairAsync(Func<Task<int>> getSensorNumber, bool shouldScanOnFirstCancel = false)
        {
            // Pairing changes the app state to: PAIRING.
            _applicationState.State = ApplicationState.PAIRING;
            // Async void: exceptions from getSensorNumber or the bridge are not returned to the
            // caller.
            bool continuePairingLoop = false;
            bool shouldScan = shouldScanOnFirstCancel;

            // In the pair async task, we are getting the next sensor number, but the view should know the requested number
            // in order to properly cancel pairing (such as getting what strap row we were after).
            do
            {
                // No exception catching, because the calling function should handle those.
                int sensorNumber = await getSensorNumber.Invoke();
                SensorPairInitiated?.Invoke(this, new SensorPairInitiatedEventArgs(sensorNumber));

                // Reset each round, so a cancelled or failed pair (negative number or null sensor)
                // ends the loop.
                continuePairingLoop = false;
                if (sensorNumber >= 0)
                {
                    // If a sensor is returned from pair, we will add the sensor to the sensor list, and set the pair start
                    // time in the ApplicationState (used to format a time when the sensor list is removed).
                    IRfSensorBridge? sensorBridge = await _bridge.PairAsync(sensorNumber);
                    // Any pair attempt, even one that returns no sensor, schedules a refresh scan
                    // after the loop.
                    shouldScan = true;
                    if (sensorBridge is not null)
                    {
                        // A sensor rejected for firmware still keeps the loop running, so the user
                        // can go on pairing other sensors.
                        continuePairingLoop = DO_CONTINUOUS_PAIRING; 

                        if (!HasValidSensorFirmware(sensorBridge))
                        {
                            ErrorMessageViewModel invalidFirmwareMessage = new(
                                Properties.Resources.IncompatibleSensorFirmware,
                                string.Format(Properties.Resources.CouldNotAddSensorNumber0, sensorBridge.SensorNumber),
                                string.Format(Properties.Resources.PleaseUpdateSensorNumber0ToTheLatestFirmwareVersionOrContactEvrelixSupportForAssistance, sensorBridge.SensorNumber));

                            await _bridge.ShowErrorMessage(invalidFirmwareMessage);

                        }
                        else
                        {
                            AddPairedSensor(sensorBridge);
                        }
                    }
                }
            } while (continuePairingLoop == true);

            // Pairing changes the app state back to: IDLE
            _applicationState.State = ApplicationState.IDLE;

            // With shouldScanOnFirstCancel a scan runs even when the first prompt is cancelled
            // before any pair attempt.
            if (shouldScan)
            {
                // After pairing, a scan is immediately initiated to refresh the sensor list.
                ScanAsync();
            }
        }

        /// <summary>
        /// Called when a sensor scan has completed.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">The <see cref="SensorScanCompletedEventArgs"/> instance containing the event data.</param>
        private void OnSensorScanCompleted(object? sender, SensorScanCompletedEventArgs e)
        {
            // After a failed scan, the scan is not cancelled; pairing restarts with
            // shouldScanOnFirstCancel, so a rescan follows even if the user cancels at once.
            if (e.MustRepairAllSensors)
            {
                int pairingCalls = 0;

                // Set to IDLE before PairAsync, which switches it to PAIRING.
                _applicationState.State = ApplicationState.IDLE;

                // We can't cancel the sensor scan automatically because we need to allow users to scan for sensors after their first
                // failed scan attempt. It may be that older sensors sometimes respond to a scan call later than newer sensors that
                // responded quickly.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PairAsync(() =>
                    {
                        RePairAllViewModel pairModel;
                        // The first prompt shows only the error; every later prompt adds the
                        // Finish instruction and passes true.
                        if (pairingCalls++ > 0)
                        {
                            pairModel = new RePairAllViewModel(
                                Properties.Resources.ErrorScanningSensorsAllSensorsMustBeReAdded +
                                "\n\n" +
                                Properties.Resources.ClickTheFinishButtonWhenAllSensorsHaveBeenReAdded,
                                true);
                        }
                        else
                        {
                            pairModel = new RePairAllViewModel(Properties.Resources.ErrorScanningSensorsAllSensorsMustBeReAdded, false);
                        }

                        return _bridge!.GetNextSensorNumber(pairModel);
                    }, true);
                });
            }
            else
            {
                List<TrignoRfSensorViewModel> newSensorViewModels = new();
                List<TrignoRfSensorModel> removedSensorModels = new();

                // Remove disconnected or disassociated sensors.
                foreach (IRfSensorBridge sensor in e.RemovedSensors)
                {
                    // Removed sensors are matched by SensorId; an id not in the list is skipped.
                    TrignoRfSensorModel? matchingModel = null;

                    foreach (TrignoRfSensorModel model in _sensors)
                    {
                        if (model.SensorId == sensor.SensorId)
                        {
                            matchingModel = model;
                            break;
                        }
                    }

                    // If this method is called multiple times, nothing will be removed.
                    if (matchingModel is not null)
                    {
                        if (matchingModel.ConfigurationService is not null)
                        {
                            matchingModel.ConfigurationService.ApplyConfigurationToAll -= OnApplyConfigurationToAll;
                        }

                        // Each removed model is unsubscribed and cleaned up before it leaves the
                        // list and is reported to the view.
                        matchingModel.CleanUpForRemoval();

                        removedSensorModels.Add(matchingModel);
                        _ = _sensors.Remove(matchingModel);
                    }
                }

                // Add new sensors.
                foreach (IRfSensorBridge sensor in e.AddedSensors)
                {
                    // Models are added here, off the dispatcher, while the view models are sent to
                    // the UI in one SensorsAdded event below.
                    newSensorViewModels.Add(new TrignoRfSensorViewModel(
                        _applicationState,
                        AddSensor(sensor)));
                }

                // Update the sensor list.
                // Scanning changes the app state back to: IDLE
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The add/remove notice and the return to the scanning-complete state run
                    // together on the UI thread, after the list is already updated.
                    SensorsAdded?.Invoke(this, new SensorsAddedEventArgs(newSensorViewModels, removedSensorModels));

                    _applicationState.HandleScanningComplete<SolmeLixService>();
                });
            }
        }


        /// <summary>
        /// Called when a sensor streaming state changes.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">The <see cref="StreamingStateChangedEventArgs"/> instance containing the event data.</param>
        /// <exception cref="Exception">Unexpected app state change: Must be in idle state to start streaming.</exception>
        private void OnStreamingStateChanged(object? sender, StreamingStateChangedEventArgs e)
        {
            // Only IDLE to STREAMING and STREAMING to IDLE are accepted; any other transition
            // throws from the event handler.
            if (e.IsStreaming)
            {
                // We should never receive a start streaming event while we are in a different state.
                if (_applicationState.State == ApplicationState.IDLE)
                {
                    _applicationState.State = ApplicationState.STREAMING;
                }
                else
                {
                    throw new Exception("Unexpected app state change: Must be in idle state to start streaming.");
                }
            }
            else
            {
                // We should never receive a stop streaming event while we are in a different state.
                if (_applicationState.State == ApplicationState.STREAMING)
                {
                    _applicationState.State = ApplicationState.IDLE;
                }
                else
                {
                    throw new Exception("Unexpected app state change: Must be in streaming state to stop streaming.");
                }
            }
        }

        /// <summary>
        /// Called when the user chooses to apply the current sensor's configuration to all sensors.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">The <see cref="ApplyConfigurationToAllEventArgs"/> instance containing the event data.</param>
        private void OnApplyConfigurationToAll(object? sender, ApplyConfigurationToAllEventArgs e)
        {
            foreach (var sensor in _sensors)
            {
                // Only sensors of the same type receive the change; the source sensor is skipped
                // so its own configuration is not overwritten.
                if (sensor.SensorType == e.SensorType &&
                    sensor.SensorId != e.SourceSensorId)
                {
                    ConfigurationService configurationService = sensor.ConfigurationService;
                    
                    // In the case that this method is called, the model we are copying the configuration to should be valid.
                    configurationService.SetSelectedMode(e.Mode, true);
                    if (_applicationState.SelectedSensors.IsValid)
                    {
                        configurationService.SaveConfiguration(false);
                    }
                    else
                    {
                        configurationService.ClearConfiguration();
                    }
                }
            }
        }
    }
}
