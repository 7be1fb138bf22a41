/*
 * Wraps one RF sensor component for the control UI: it exposes the component's properties, raises
 * change notifications, saves selection and name changes through the memory manager, and keeps a
 * Channels list holding both raw channels and calibrated outputs. The offered sample modes are the
 * component's modes minus a static hidden-mode filter keyed by sensor type, where -1 applies to
 * every type. Whenever the mode, the calibration or the component changes, UpdateChannels builds
 * transforms from the selected calibration, pushes them to the pipeline, and rebuilds Channels
 * while carrying state over from the old entries. A pair of name helpers adds the pair number to
 * the default name and later takes it off again.
 */
using SolmeLix.Components.TrignoRf;

using SolmeLix.Transforms;

using SolmeLix.Channels.Trigno;

using SolmeLix.Utils.Functions;

using EldaDex.API;

using EldaDex.API.Extensions;

using EldaDex.Utility;

using EldaDex.TCU.Configuration;


using IxdaVik.BaseClasses;

using System;

using System.Collections.Generic;

using System.ComponentModel;

using System.Linq;

using System.Threading.Tasks;

using System.Windows;

using TrignoControlUtility_API.Bridge.Common;

using TrignoControlUtility_API.Bridge.TrignoRf;

using TrignoControlUtility_API.Bridge.TrignoRf.Calibration;

using TrignoControlUtility_API.ViewModel;

using TrignoControlUtility_API.Utility.TrignoRf.Enums;



namespace EldaDex.TCU.TrignoRf

{

    public class RfSensorBridge : PropertyChangedBase, IRfSensorBridge

    {

        private readonly bool _isInitialized = false;

        private readonly ApiPipelineBridge _apiBridge;

        private readonly RfBridge _rfBridge;

        private readonly BridgeMemoryManager _memoryManager;

        /// <summary>
        /// Shared by every instance and keyed by sensor type, or -1 for all types. It is applied
        /// only when ResetAvailableModes runs in the constructor, so modes added afterwards do not
        /// affect bridges that already exist.
        /// </summary>
        private static readonly Dictionary<int, HashSet<string>> _hiddenModes = new Dictionary<int, HashSet<string>>();



        /// <summary>
        /// Records that ApplyUidIfHasDefaultName renamed the sensor, so ResetNameIfUidWasApplied
        /// reverts only that automatic rename and leaves a user-chosen name alone.
        /// </summary>
        private bool _hasUidBeenAppliedToDefaultName = false;

        private string _selectedCalibrationName;

        private List<string> _availableModes;

        private SensorTrignoRf _componentData;

        private bool _isIdentified;

        public event PropertyChangedEventHandler PropertyChanged;

        public event Action SelectedCalibrationChanged;



        /// <summary>
        /// -1 means no calibration. RemoveCalibration restores it, and GenerateTransform returns no
        /// transforms while the value is -1.
        /// </summary>
        public int SelectedCalibrationId { get; set; } = -1;



        internal RfSensorBridge(ApiPipelineBridge apiBridge, RfBridge rfBridge, SensorTrignoRf comp, EldaDex.TCU.Configuration.ConfigurationManager configuration, BridgeMemoryManager memoryManager)

        {

            _apiBridge = apiBridge;

            _rfBridge = rfBridge;

            _componentData = comp;

            _selectedCalibrationName = "";

            Channels = new List<ChannelBridge>();

            Configuration = configuration;

            _memoryManager = memoryManager;



            // Captured once at construction; the name helpers compare against this value and
            // restore it.
            DefaultName = _componentData.InternalName;



            // Must run before the mode check below, because it fills _availableModes, which that
            // check reads.
            ResetAvailableModes();

            // Falls back when the current mode is hidden or unknown: Maize prefers the named
            // mode if offered, otherwise the first available mode, or null when none remain.
            if (!_availableModes.Contains(SelectedSampleMode))

            {

                var appropriateModeStr = "16ch, 1000Hz, 17bit, local EC, RLD off, G=6, 20-450Hz, sinc";

                SelectedSampleMode = SensorType != (int)TrignoSensorType.Maize || !_availableModes.Contains(appropriateModeStr) ? _availableModes.FirstOrDefault() : appropriateModeStr;

            }

            // Update channel mapping names

            UpdateChannels();

            _isInitialized = true;

        }



        public int Bandwidth => ComponentData.Configuration.Bandwidth;

        public float BatteryPercentage => ComponentData.Properties.BatteryPercent;

        public ICollection<ChannelBridge> Channels { get; }

        public IEnumerable<ISensorChannelBridge> SensorBridgeChannels => Channels;

        public SensorTrignoRf ComponentData

        {

            get { return _componentData; }

            set

            {

                // Reassigning the same instance is ignored, and null is rejected before any state
                // changes.
                if (_componentData == value) { return; }

                if (value == null) { throw new Exception("ComponentData cannot be null."); }



                // The pair number and mode are read from the outgoing component before the swap,
                // so differences from the new component can be detected afterwards.
                int oldPairNum = _componentData.PairNumber;

                string oldMode = SelectedSampleMode;



                _componentData = value;



                RaisePropertyChanged("BatteryPercentage");



                //propagate sample mode if it somehow got reset

                if (SelectedSampleMode != oldMode)

                {

                    // The getter now reads the new component, so a mismatch reapplies the old mode
                    // directly on it. This skips the SelectedSampleMode setter, so UpdateChannels
                    // below runs only once.
                    _componentData.SelectSampleMode(oldMode);

                }

                // If the pair number changed, notify the TCU

                if (oldPairNum != _componentData.PairNumber)

                {

                    RaisePropertyChanged("SensorNumber");

                }



                UpdateChannels();

            }

        }



        public EldaDex.TCU.Configuration.ConfigurationManager Configuration { get; }

        public string DefaultName { get; }

        public string FirmwareVersion => ComponentData.Properties.Fw;

        public Func<int, Task<CalibrationDTO>> GetCalibrationByIdAsync { get; set; }

        public bool IsSelected

        {

            get { return ComponentData.IsSelected; }

            set

            {

                if (ComponentData.IsSelected != value)

                {

                    ComponentData.IsSelected = value;

                    // Each selection change is written to the state file for this sensor's Sid.
                    _memoryManager.UpdateSystemStateFile(SensorId);

                    RaisePropertyChanged("IsSelected");

                }

            }

        }

        public bool IsIdentified

        {

            get => _isIdentified;

            set

            {

                if (_isIdentified != value)

                {

                    _isIdentified = value;

                    RaisePropertyChanged("IsIdentified");

                }

            }

        }

        public async Task IdentifySensor()

        {

            await _rfBridge.IdentifySensorAsync();

        }

        /// <summary>
        /// False whenever the component's ModeString is null.
        /// </summary>
        public bool TCUFriendly => SelectedSampleMode != null;

        public int PowerOnCount => _componentData.Properties.PowerOnCount;

        public int PowerOnTimeSeconds => _componentData.Properties.PowerOnTimeSeconds;

        public Guid Id => _componentData.Id;

        /// <summary>
        /// Each read calls GetCalibrationByIdAsync again with the current id; nothing is cached.
        /// </summary>
        public Task<CalibrationDTO> SelectedCalibration => GetCalibrationByIdAsync(SelectedCalibrationId);

        public string SelectedCalibrationName

        {

            get { return _selectedCalibrationName; }

            set

            {

                // SelectedCalibrationChanged is invoked on every set, after SetProperty.
                SetProperty(ref _selectedCalibrationName, value);

                SelectedCalibrationChanged?.Invoke();

            }

        }

        public string SelectedSampleMode



        {

            get { return _componentData.Configuration.ModeString; }

            set

            {

                string orig = _componentData.Configuration.ModeString;



                // Null is ignored, and a value equal to the current mode is skipped. When the
                // current mode is null, any non-null value is applied.
                if (value == null || (orig != null && value == orig)) return;



                _componentData.SelectSampleMode(value);

                UpdateChannels();

            }

        }

        public int SelectedSampleModeNumber => _componentData.Configuration.SampleMode;

        public int SensorId => ComponentData.Properties.Sid;

        public string SensorName

        {

            get

            {

                return ComponentData.FriendlyName;

            }

            set

            {

                if (value != ComponentData.FriendlyName)

                {

                    ChangeSensorName(value);

                    _memoryManager.UpdateSystemStateFile(SensorId);

                }

                // Raised on every set, including when the name is unchanged and nothing is renamed
                // or saved.
                RaisePropertyChanged("SensorName");

            }

        }

        public int SensorType => ComponentData.Properties.Type;

        public int SensorNumber => ComponentData.PairNumber;

        public ICollection<string> SampleModes => _availableModes;



        public void HandleConfigurationUpdating() => _memoryManager.UpdateSystemStateFile(SensorId);



        public void OpenConfiguration(IConfigurationViewModel configurationViewModel)

        {

            Configuration.OpenConfiguration(configurationViewModel);

        }



        /// <summary>
        /// The parameters share the properties' names, so this. is needed to assign the properties
        /// rather than the parameters.
        /// </summary>
        public void SetCalibration(int SelectedCalibrationId, string SelectedCalibrationName)

        {

            this.SelectedCalibrationId = SelectedCalibrationId;

            this.SelectedCalibrationName = SelectedCalibrationName;

            UpdateChannels();

        }



        public void RemoveCalibration()

        {

            SelectedCalibrationId = -1;

            // Uses "None" after a removal, whereas a new bridge starts with an empty name.
            SelectedCalibrationName = "None";

            UpdateChannels();

        }



        public async Task<List<TransformSet>> GenerateTransform()

        {

            List<TransformSet> transformSets = new List<TransformSet>();



            // Without a lookup delegate no calibration can be read, so an empty list is returned,
            // which clears the transforms when it is passed to ConfigureTransforms.
            if (GetCalibrationByIdAsync == null) return transformSets;



            var calibration = await SelectedCalibration;



            if (SelectedCalibrationId == -1) return transformSets;



            // Only enabled channels are considered. Each is matched to a calibration channel by
            // InternalName, and SingleOrDefault throws if two calibration channels share that
            // name.
            foreach (ChannelTrigno channel in ComponentData.TrignoChannels.Where(c => c.IsEnabled))

            {

                var calChannel = calibration.Channels.SingleOrDefault(c => c.InternalName == channel.InternalName);



                if (calChannel != null)

                {

                    IFunction calibrationFunc;

                    // Exactly two points give a straight line through both; any other count,
                    // whether 3, 1 or 0, goes to the piecewise function.
                    if (calChannel.DataPoints.Count != 2)

                    {

                        // Piecewise Function

                        calibrationFunc = new PiecewiseLinearFunction(calChannel.DataPoints);

                    }

                    else

                    {

                        // Handle linear cal

                        calibrationFunc = new LinearFunction(calChannel.DataPoints[0], calChannel.DataPoints[1]);

                    }



                    // Create Transform Set

                    var transforms = CalibrationTransformPathFactory.GetCalibrationTransformPath(calibration.CalibrationType, channel);

                    // The calibration step is appended last, so its output channels become the
                    // path's final outputs that GetTransformChannelsAndUpdate collects.
                    transforms.Add(new TransformCalibratedData(calibrationFunc, SolmeLix.Channels.Channel.GetUnits(calChannel.Unit)));



                    transformSets.Add(new TransformSet(channel, transforms));

                }

            }



            return transformSets;

        }



        /// <summary>
        /// async void, so callers cannot await it. Exceptions are caught and logged here because
        /// they could not reach the caller.
        /// </summary>
        protected async void UpdateChannels()

        {

            try

            {

                var transformChannels = await GetTransformChannelsAndUpdate();

                RefreshTcuChannelsFromApiChannels(transformChannels);

                RaisePropertyChanged("SensorBridgeChannels");

            }

            catch (Exception e)

            {

                DebugLog.Write(e.ToString());

            }

        }



        protected void RefreshTcuChannelsFromApiChannels(IEnumerable<SolmeLix.Channels.Channel> transformChannels)

        {

            // The old entries are copied before the collection is cleared so that UpdateFromOld
            // can carry their settings into the rebuilt entries.
            var oldChannels = new List<ChannelBridge>(Channels);



            Channels.Clear();

            // Raw channels are added with false and transform outputs with true, so the two kinds
            // stay distinguishable in one list.
            ChannelBridge.AddToCollection(Channels, _componentData.TrignoChannels, _componentData.Properties.Sid, _memoryManager, false);

            ChannelBridge.AddToCollection(Channels, transformChannels, _componentData.Properties.Sid, _memoryManager, true);

            ChannelBridge.UpdateFromOld(oldChannels, Channels);

        }



        public void UpdateFromOld(RfSensorBridge updateFrom)

        {

            ChannelBridge.UpdateFromOld(updateFrom.Channels, Channels);

        }



        internal void ApplyUidIfHasDefaultName()

        {

            // For example, a DefaultName of "Sensor" with pair number 3 becomes "Sensor 3". A
            // negative pair number, or a name that the user already changed, leaves the name
            // alone.
            if (SensorName == DefaultName && SensorNumber >= 0)

            {

                var newName = $"{DefaultName} {SensorNumber}";

                ChangeSensorName(newName);

                _hasUidBeenAppliedToDefaultName = true;

            }

        }



        internal void ResetNameIfUidWasApplied()

        {

            if (_hasUidBeenAppliedToDefaultName)

            {

                // Only ChangeSensorName is called here, so unlike the SensorName setter, neither
                // the rename above nor this one updates the state file.
                ChangeSensorName(DefaultName);

                _hasUidBeenAppliedToDefaultName = false;

            }

        }



        /// <summary>

        /// Registers a new key value pair for the mode filter.

        /// Set -1 for 'all' types.

        /// </summary>

        public static bool AddHiddenMode(int sensorType, string modeString)

        {

            // Types below -1 are rejected with false. It also returns false when the mode string
            // is already registered for that type, because HashSet.Add reports duplicates.
            if (sensorType >= -1)

            {

                if (!_hiddenModes.ContainsKey(sensorType))

                    _hiddenModes.Add(sensorType, new HashSet<string>());

                return _hiddenModes[sensorType].Add(modeString);

            }



            return false;

        }



        private void ChangeSensorName(string newName)

        {

            // Change the name in the API

            _apiBridge.EvrelixPipeline.TrignoRfManager.ChangeComponentName(_componentData.Id, newName);

        }



        private async Task<IEnumerable<SolmeLix.Channels.Channel>> GetTransformChannelsAndUpdate()

        {

            var transformSet = await GenerateTransform();



            // The transform set is pushed even when empty, so removing the calibration also
            // replaces the pipeline's transforms.
            _apiBridge.EvrelixPipeline.ConfigureTransforms(transformSet);



            // Sets with an empty path are skipped; each remaining set contributes the output
            // channels of its last transform.
            return transformSet.Where(t => t.mTransformPath.Any()).SelectMany(transform => transform.mTransformPath.Last().OutputChannels);

        }



        private void ResetAvailableModes()

        {

            // ToList makes a separate list, so the removals below do not alter the component's own
            // mode collection.
            _availableModes = ComponentData.Configuration.SampleModes.ToList();



            if (_hiddenModes.ContainsKey(SensorType))

            {

                foreach (var modeString in _hiddenModes[SensorType])

                {

                    _availableModes.Remove(modeString);

                }

            }



            // Entries registered under -1 are removed for every sensor type, in addition to the
            // type-specific ones above.
            if (_hiddenModes.ContainsKey(-1))

            {

                foreach (var modeString in _hiddenModes[-1])

                {

                    _availableModes.Remove(modeString);

                }

            }

        }

        private void RaisePropertyChanged(string propertyName)

        {

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        }

    }

}
