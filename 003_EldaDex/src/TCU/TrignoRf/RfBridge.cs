using SolmeLix.Bridge;
using SolmeLix.Components.TrignoRf;
using SolmeLix.Contracts;
using SolmeLix.EvrelixDevices;
using SolmeLix.Events;
using SolmeLix.Transforms;
using SolmeLix.Utils;
using EldaDex.API;
using EldaDex.TCU.Configuration;
using EldaDex.TCU.EventArguments;
using EldaDex.TCU.PopupView;
using EldaDex.TCU.PopupView.ErrorMessage;
using EldaDex.TCU.PopupView.Pairing;
using EldaDex.Utility;
using IxdaVik.Extensions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using TrignoControlUtility_API.Bridge.Common;
using TrignoControlUtility_API.Bridge.TrignoRf;
using TrignoControlUtility_API.Bridge.TrignoRf.Calibration;
using TrignoControlUtility_API.Bridge.TrignoRf.EventArguments;
using TrignoControlUtility_API.ViewModel;
using TrignoControlUtility_API.ViewModel.TrignoRf.Pairing;

namespace EldaDex.TCU.TrignoRf
{
    /// <summary>
    /// Provides access to an <see cref="RfBridge"/> to allow
    /// communication between the TCU and the API pipeline.
    /// </summary>
    public class RfBridge : IRfBridge, IControlUtilityBridge
    {
        public static string[] ChannelsDeactivatedByDefault { get; set; } = [];

        public bool AutoDisplayConfigurationViews { get; set; } = true;

        private readonly List<RfSensorBridge> _sensors;
        private readonly TCUBridge _tcuBridge;
        private readonly ApiPipelineBridge _apiBridge;
        private readonly BridgeMemoryManager _memoryManager;

        private bool _areAnySelected;
        private bool _isStreaming;
        private Func<PairingViewModel, PopupViewManager<PairingViewModel>> _getNewPairingManagerInstance;
        private Func<ErrorMessageViewModel, PopupViewManager<ErrorMessageViewModel>> _getNewErrorMessageManagerInstance;
        public event EventHandler AreAnySelectedChanged;
        public event EventHandler RecoveryScanInitiated;
        public event EventHandler<SensorScanCompletedEventArgs> SensorScanCompleted;
        public event EventHandler<StreamingStateChangedEventArgs> StreamingStateChanged;
        public event EventHandler<SensorPairedEventArgs> NewSensorPaired;

        /// <summary>
        /// Composes a new RfBridge object.
        /// </summary>
        /// <param name="apiBridge"></param>
        /// <param name="evrelixParameters"></param>
        /// <param name="parentBridge"></param> 
        internal RfBridge(ApiPipelineBridge apiBridge, EvrelixParameters evrelixParameters, TCUBridge parentBridge)
        {
            _areAnySelected = false;
            _sensors = [];
            _tcuBridge = parentBridge;
            _apiBridge = apiBridge;

            _apiBridge.EvrelixPipeline.TrignoRfManager.ComponentScanComplete += OnComponentScanComplete;

            _memoryManager = new(_apiBridge.EvrelixPipeline.TrignoRfManager);

            CalibrationBridge = new RfCalibrationBridge(_apiBridge);
        }
        public bool AreAnySelected
        {
            get => _areAnySelected;
            private set
            {
                if (_areAnySelected != value)
                {
                    _areAnySelected = value;

                    AreAnySelectedChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Function that provides instances of a new popup error message manager
        /// </summary>
        public Func<ErrorMessageViewModel, PopupViewManager<ErrorMessageViewModel>> GetNewErrorMessageManagerInstance
        {
            private get => _getNewErrorMessageManagerInstance ?? ((viewModel) => new PopupWindowErrorMessageManager(viewModel));
            set => _getNewErrorMessageManagerInstance = value;
        }

        /// <summary>
        /// Function that provides instances of a new popup paring manager
        /// </summary>
        public Func<PairingViewModel, PopupViewManager<PairingViewModel>> GetNewPairingManagerInstance
        {
            private get => this._getNewPairingManagerInstance ?? ((viewModel) => new PopupWindowPairingManager(viewModel));
            set => this._getNewPairingManagerInstance = value;
        }

        #region ISensorBridgeCollection

        /// <summary>
        /// Setups the bridge with the sensor  <see cref="BridgeSensor"/> bridge.
        /// </summary>
        /// <param name="sensorBridgeInitialization"></param>
        public void SetupBridges(ISensorBridgeInitialization sensorBridgeInitialization)
        {
            sensorBridgeInitialization.AddRfBridge(this);
        }

        /// <summary>
        /// Gets or sets whether the bridge is streaming
        /// </summary>
        public bool IsStreaming
        {
            get => _isStreaming;
            set
            {
                if (_isStreaming != value)
                {
                    _isStreaming = value;
                    Application.Current.Dispatcher.Invoke(new Action(() => StreamingStateChanged?.Invoke(this, new StreamingStateChangedEventArgs(_isStreaming))));
                }
            }
        }

        /// <summary>
        /// Calibration bridge intance
        /// </summary>
        public ICalibrationBridge CalibrationBridge { get; }

        /// <summary>
        /// Gets the collection of sensors.
        /// </summary>
        public IEnumerable<RfSensorBridge> RfSensors => _sensors;

        public IEnumerable<IRfSensorBridge> Sensors => RfSensors.Where((c) => c.TCUFriendly);

        public IEnumerable<ISensorBridge> BridgeSensors => Sensors;

        #endregion

        #region RFBridge public methods

        /// <summary>
        /// Asynchronously cancels the pairing mode of the sensor.
        /// </summary>
        /// <returns></returns>
        public Task CancelPairAsync() => _apiBridge.CancelPairAsync();

        /// <summary>
        /// Gets the next sensor number.
        /// </summary>
        /// <param name="viewModel"></param>
        /// <returns></returns>
        public async Task<int> GetNextSensorNumber(PairingViewModel viewModel)
        {
            var pairingManager = GetNewPairingManagerInstance(viewModel);

            await Task.Run(() =>
            {
                while (viewModel.IsOpen) ;
            });

            pairingManager.Close();

            // The number is read only after the popup has closed, so it is whatever the user last
            // entered, including when the dialog was dismissed.
            return viewModel.SensorNumber;
        }

        public async Task ShowErrorMessage(ErrorMessageViewModel viewModel)
        {
            var errorMessageManager = GetNewErrorMessageManagerInstance(viewModel);

            await Task.Run(() =>
            {
                while (viewModel.IsOpen) ;
            });

            errorMessageManager.Close();
        }

        /// <summary>
        /// Asynchronously executes all steps required to pair a sensor
        /// with the given <paramref name="sensorNumber"/>
        /// </summary>
        /// <param name="sensorNumber">OTA Sensor number to pair with. (Found on the front face of the sensor.)</param>
        /// <returns>A new <see cref="IRfSensorBridge"/> bridge object if the pairing was successful,
        /// null otherwise.</returns>
        public async Task<IRfSensorBridge> PairAsync(int sensorNumber)
        {
            if(await _apiBridge.PairAsync(sensorNumber))
            {
                // The pipeline's component list is read under PipelineMutex so a scan or refresh
                // cannot change it during the search. The finally block releases the mutex on
                // every path, including the early return from inside the loop.
                await _apiBridge.PipelineMutex.WaitAsync();
                try
                {
                    foreach (var comp in _apiBridge.EvrelixPipeline.TrignoRfManager.Components)
                    {
                        if (comp.PairNumber == sensorNumber)
                        {
                            IRfSensorBridge sensorBridge = null;
                            // A sensor that is already known keeps its existing bridge and gets
                            // the new component data. This keeps its PropertyChanged subscription
                            // and selection state, and NewSensorPaired is raised only for sensors
                            // not seen before.
                            foreach (var sensor in _sensors)
                            {
                                if (comp.Properties.Sid == sensor.SensorId)
                                {
                                    sensor.ComponentData = comp;
                                    sensorBridge = sensor;
                                    break;
                                }
                            }
                            if (sensorBridge is null)
                            {
                                sensorBridge = AddSensor(comp);
                                NewSensorPaired?.Invoke(this, new SensorPairedEventArgs(sensorBridge));
                            }

                            return sensorBridge;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception is logged, and the method then falls through to return null,
                    // just as if no paired component had been found.
                    DebugLog.Write(e.ToString());
                }
                finally
                {
                    _apiBridge.PipelineMutex.Release();
                }
            }

            // Reached when pairing fails, when no component has the requested pair number, or when
            // an exception is thrown.
            return null;
        }

        /// <summary>
        /// Sets the Sleep flag on all sensors.
        /// </summary>
        /// <returns></returns>
        public Task<bool> PowerSensorsOffAsync()
        {
            return Task.Run(() => _apiBridge.EvrelixPipeline.TrignoRfManager.TurnOffAllSensors(0));
        }

        /// <summary>
        /// Identifies the sensors selected by the the <c>IsIdentified</c> property by bringing their LED
        /// into focus
        /// </summary>
        /// <returns>Task completion</returns>
        public async Task IdentifySensorAsync()
        {
            await UpdateAreAnyIdentified();
        }


        private List<SourceType> _enabledDataSources = [];

        /// <summary>
        /// Puts the sensor into "Identification Mode"
        /// </summary>
        /// <returns>True if the api is able to put the sensor into "identification mode"</returns>
        public bool SensorIdentification(int sid)
        {
            // Disable all Data sources except for administrative data. Enabling The other data sources while in identification
            // mode would result in unwanted data transfer, not to mention the slow down and saturation of the data connection.
            _enabledDataSources = _apiBridge.EvrelixPipeline.GetActiveDataSources();
            _apiBridge.EvrelixPipeline.SetActiveDataSources(SourceType.Administrative);
            return _apiBridge.EvrelixPipeline.TrignoRfManager.SensorIdentification(sid);
        }

        /// <summary>
        /// Takes a sensor that is in "Identification Mode" and puts it back into its previous mode
        /// </summary>
        public void StopSensorIdentification()
        {
            _apiBridge.EvrelixPipeline.TrignoRfManager.StopSensorIdentification();
            // Turn the previously enabled data sources back on
            _apiBridge.EvrelixPipeline.SetActiveDataSources(_enabledDataSources);
        }

        /// <summary>
        /// Asynchronously scans for sensors in the scan window. Identified sensors
        /// are accessible in the Sensors property.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ScanAsync()
        {
            return await _apiBridge.ScanAsync();
        }

        /// <summary>
        /// Tells the API to persist changes to <c>EMGSensor</c>
        /// and <c>EMGChannel</c> objects in the scan window.
        /// 
        /// Only changes from the scan are affected (Name/State).
        /// </summary>
        /// <returns>An array of bool indicating success/failure for each
        /// remote call.</returns>
        public Task<bool[]> SelectComponentsAsync()
        {
            List<Task<bool>> tasks = [];

            foreach (var sensor in _sensors)
            {
                // Only sensors that are selected in the UI but not yet selected in the pipeline
                // are sent. If none qualify, the task list is empty and Task.WhenAll completes
                // with an empty array.
                if (sensor.IsSelected && sensor.ComponentData.State != SelectionState.Selected) // IsSelected (from UI) -> means should be turn on TrigToggle SensorView
                {
                    tasks.Add(_apiBridge.EvrelixPipeline.TrignoRfManager.SelectComponentAsync(sensor.ComponentData));
                }
            }

            // The result array follows the order of the qualifying sensors in _sensors, one entry
            // per remote call.
            return Task.WhenAll(tasks);
        }

        public async Task<List<TransformSet>> GenerateTransformSetsAsync()
        {
            List<TransformSet> transformSets = [];
            // Transforms are generated one sensor at a time, in _sensors order, so the returned
            // list is grouped by sensor.
            foreach (var sensor in _sensors.Where(s => s.IsSelected))
            {
                transformSets.AddRange(await sensor.GenerateTransform());
            }
            return transformSets;
        }

        public void ApplyUidsIfCompsHaveDefaultName()
        {
            foreach (var sensor in _sensors.Where(s => s.IsSelected))
            {
                sensor.ApplyUidIfHasDefaultName();
            }
        }

        public void ResetNamesIfUidWasApplied()
        {
            foreach (var sensor in _sensors.Where(s => s.IsSelected))
            {
                sensor.ResetNameIfUidWasApplied();
            }
        }

        public void SetComponentChannelNamesFromUserInput()
        {
            foreach (var sensor in _sensors.Where(s => s.IsSelected))
            {
                TCUBridge.UpdateChannelNames(sensor.ComponentData.TrignoChannels, sensor.Channels);
            }
        }

        /// <summary>
        /// Sets the transform channels from the transform manager with the
        /// user given names
        /// </summary>
        /// <param name="manager"></param>
        public void SetTransformChannelsNamesFromUserInput(ITransformManager manager)
        {
            TCUBridge.UpdateTransformNames(manager, Sensors);
        }

        /// <summary>
        /// Checks to see if the current Dongle is connected to Lite base unit
        /// </summary>
        /// <returns>True if dongle is connected to Lite base, otherwise False</returns>
        public bool IsTrignoLiteDongle()
        {
            return _apiBridge.TrignoBaseType == EldaDex.API.Enums.TrignoBaseType.Lite;
        }

        /// <summary>
        /// Checks to see if the current Dongle is connected to Centro base unit
        /// </summary>
        /// <returns>True if dongle is connected to Centro base, otherwise False</returns>
        public bool IsTrignoCentro()
        {
            return _apiBridge.TrignoBaseType == EldaDex.API.Enums.TrignoBaseType.Centro;
        }

        /// <summary>
        /// Syncs up Sensors objects with sensors from the API
        /// </summary>
        public void RefreshSensors()
        {
            // UpdateSensors must run before UpdateAreAnySelected, because sensors removed from the
            // pipeline would otherwise still count as selected.
            var (sensors, deletedSensors) = UpdateSensors(_apiBridge.EvrelixPipeline.TrignoRfManager.Components);

            UpdateAreAnySelected();
            // Only sensors marked TCUFriendly are reported, matching what the Sensors property
            // exposes.
            SensorScanCompleted?.Invoke(this, new SensorScanCompletedEventArgs(sensors.Where(c => c.TCUFriendly).ToList<IRfSensorBridge>(), deletedSensors.Where(c => c.TCUFriendly).ToList<IRfSensorBridge>()));
        }

        #endregion

        /// <summary>
        /// Private helper method to manage the creation and maintenance of RfSensorBridge objects.
        /// </summary>
        /// <param name="component">A Evrelix sensor object</param>
        /// <returns></returns>
        private RfSensorBridge AddSensor(SensorTrignoRf component)
        {
            // AutoDisplayConfigurationViews decides whether each new sensor's configuration
            // appears as a popup window or as a user control. Sensors that already exist keep the
            // choice made when they were created.
            ConfigurationManager dialogManager = AutoDisplayConfigurationViews ? new PopupWindowConfiguration() : new UserControlConfiguration();
            var sensorBridge = new RfSensorBridge(_apiBridge, this, component, dialogManager, _memoryManager);
            // This subscription keeps AreAnySelected current when a sensor's IsSelected changes.
            // Removing a sensor from _sensors does not unsubscribe it.
            sensorBridge.PropertyChanged += OnSensorPropertyChanged;
            _sensors.Add(sensorBridge);

            return sensorBridge;
        }

        /// <summary>
        /// Manage UI updates related to IsSelected.
        /// </summary>
        private void UpdateAreAnySelected()
        {
            // The result is assigned once, so the setter raises AreAnySelectedChanged at most once
            // per call and only when the value actually changes.
            bool temp = false;

            foreach (var sensorBridge in _sensors)
            {
                if (sensorBridge.IsSelected)
                {
                    temp = true;
                    break;
                }
            }

            AreAnySelected = temp;
        }


        /// <summary>
        /// Private helper method to manage the display of sensor LEDs.
        /// </summary>
        private async Task UpdateAreAnyIdentified()
        {
            foreach (var sensor in _sensors.Where(sensor => sensor.IsIdentified))
            {
                // Sensors are identified one after another. Each one holds the LED for 2000 ms on
                // a thread-pool thread, so three identified sensors take about 6 s in total.
                await Task.Run(() =>
                {
                    SensorIdentification(sensor.SensorId);

                    Thread.Sleep(2000);

                    StopSensorIdentification();
                });

                // The flag is cleared only after that sensor's identification run has finished.
                sensor.IsIdentified = false;
            }
        }

        private (IEnumerable<RfSensorBridge> newSensors, IEnumerable<RfSensorBridge> deletedSensors) UpdateSensors(IEnumerable<SensorTrignoRf> sensors)
        {
            var deletedSensors = new List<RfSensorBridge>();
            var bridgeAdditions = new List<RfSensorBridge>();
            // ToDictionary throws if two components share the same Sid, so the pipeline must
            // report unique sensor IDs.
            var sensorDict = sensors.ToDictionary(comp => comp.Properties.Sid);

            foreach (var sensor in _sensors)
            {
                if (sensorDict.TryGetValue(sensor.SensorId, out var component))
                {
                    sensor.ComponentData = component;
                }
                else // Sensor has been deleted
                {
                    deletedSensors.Add(sensor);
                }
            }

            // Removal is done in a second loop because removing from _sensors while enumerating it
            // would throw.
            foreach (var deletedSensor in deletedSensors)
            {
                _sensors.Remove(deletedSensor);
            }

            // The set is built after removals so that only components with no existing bridge
            // become new sensors.
            var sids = _sensors.Select(sensor => sensor.SensorId).ToHashSet();

            foreach (var sensor in sensors)
            {
                if (!sids.Contains(sensor.Properties.Sid))
                {
                    bridgeAdditions.Add(AddSensor(sensor));
                }
            }

            return (bridgeAdditions, deletedSensors);
        }

        private void OnComponentScanComplete(object sender, SolmeLix.Events.ComponentScanCompletedEventArgs e)
        {
            // A recovery scan and a repair scan each raise only their own event. Neither refreshes
            // the sensors nor checks firmware.
            if (e.IsRecovering)
            {
                RecoveryScanInitiated?.Invoke(this, EventArgs.Empty);
            }
            else if (e.RepairSensors)
            {
                SensorScanCompleted?.Invoke(this, new SensorScanCompletedEventArgs());
            }
            else
            {
                _tcuBridge.RefreshSensors();

                if (e.OutOfDateSensors.Count > 0)
                {
                    // Each out-of-date sensor ID is quoted and placed on its own line. For
                    // example, two sensors produce two quoted lines, and the plural title and
                    // message are used.
                    var sensors = string.Join("\r\n", e.OutOfDateSensors.Keys.Select(sid => $"'{sid}'"));
                    var multiple = e.OutOfDateSensors.Count > 1;

                    var title = multiple ? Properties.Resources.CouldNotConnectToSensors : Properties.Resources.CouldNotConnectToSensor;
                    var message = multiple ? Properties.Resources.PleaseUpdateTheSensorsWithTheFollowingSensorIDsToTheLatestFirmwareVersionOrContactEvrelixSupportForAssistance + "\r\n" + sensors
                        : Properties.Resources.PleaseUpdateTheSensorWithTheFollowingSensorIDToTheLatestFirmwareVersionOrContactEvrelixSupportForAssistance + " " + sensors;

                    var viewModel = new ErrorMessageViewModel(TrignoControlUtility_API.Properties.Resources.IncompatibleSensorFirmware, title, message);

                    // The popup is not awaited, so the scan handler returns at once, and any
                    // failure to show the popup is logged instead of being thrown.
                    ShowErrorMessage(viewModel).ExecuteSafeAsync((ex) => DebugLog.Write($"Could not display error message for firmware error after scan.\r\n{ex}"));
                }
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the EMGSensorBridge.
        /// </summary>
        /// <param name="sender">Instance of the EMGSensorBridge that triggered the event.</param>
        /// <param name="e">Event arguments</param>
        private void OnSensorPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case ("IsSelected"):

                    UpdateAreAnySelected();

                    break;
            }
        }
    }
}
