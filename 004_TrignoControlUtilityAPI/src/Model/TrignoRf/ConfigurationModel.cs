/*
 * Tracks which parsed sample mode an RF sensor uses by keeping a saved mode and a selected mode,
 * and writes the selected mode string straight to the sensor bridge. The constructor takes the
 * saved mode from the bridge's current mode string, selects it and then copies its values into the
 * options. SetSelectedMode changes the selection and refreshes shared bandwidth when it shifts.
 * SaveSelectedMode commits the selection, and ResetSelectedValues pushes the selected mode's
 * values into the options.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TrignoControlUtility_API.Bridge.Common;
using TrignoControlUtility_API.Bridge.TrignoRf;
using TrignoControlUtility_API.Utility;
using TrignoControlUtility_API.Utility.TrignoRf.Enums;
using IxdaVik.BaseClasses;

namespace TrignoControlUtility_API.Model.TrignoRf
{
    internal class ConfigurationModel : PropertyChangedBase
    {
        private IRfSensorBridge _sensorData;
        private ParsedSampleModeModel _savedMode;
        private ParsedSampleModeModel _selectedMode;

        public ConfigurationModel(
            IRfSensorBridge sensorData,
            IDictionary<ConfigurationSource, ICollection<ConfigurationOptionModel>> configurationData,
            IDictionary<ConfigurationSource, ICollection<ParsedSampleModeModel>> parsedSampleModes)
        {
            // SavedMode is still null here, so the SensorData setter only subscribes and leaves
            // the selection alone.
            SensorData = sensorData;
            ConfigurationData = configurationData;
            ParsedSampleModes = parsedSampleModes;
            foreach (ConfigurationSource source in ParsedSampleModes.Keys)
            {
                foreach (ParsedSampleModeModel mode in ParsedSampleModes[source])
                {
                    if (mode.ModeString == sensorData.SelectedSampleMode)
                    {
                        // There is no break, so if the bridge's mode string appears under several
                        // sources, the last one visited becomes SavedMode.
                        SavedMode = mode;
                    }
                }
            }

            if (SavedMode == null)
            {
                // Falls back to the first mode of the first source. An empty dictionary, or an
                // empty first collection, makes First throw InvalidOperationException.
                SavedMode = ParsedSampleModes.First().Value.First();
            }
            // SelectedMode is null at this point, so the mode is always applied; passing false
            // leaves the shared selected-sensor bandwidth untouched during construction.
            SetSelectedMode(SavedMode, false);
            ResetSelectedValues();
        }

        public int Bandwidth => SensorData.Bandwidth;

        public IEnumerable<ISensorChannelBridge> Channels => SensorData.SensorBridgeChannels;

        public IDictionary<ConfigurationSource, ICollection<ConfigurationOptionModel>> ConfigurationData { get; }

        public ICollection<ConfigurationSource> ConfigurationTypes => ConfigurationData.Keys;

        public IDictionary<ConfigurationSource, ICollection<ParsedSampleModeModel>> ParsedSampleModes { get; }

        public ParsedSampleModeModel SavedMode
        {
            get => _savedMode;
            private set => SetProperty(ref _savedMode, value);
        }

        public ParsedSampleModeModel SelectedMode
        {
            get => _selectedMode;
            private set
            {
                // A null value falls back to SavedMode, and the chosen mode string is written to
                // the bridge, so the sensor's selected sample mode follows this property.
                _selectedMode = value ?? SavedMode;
                SensorData.SelectedSampleMode = SelectedMode.ModeString;
                RaisePropertyChanged(nameof(SelectedMode));
            }
        }

        public int SelectedModeNumber => _sensorData.SelectedSampleModeNumber;

        public IRfSensorBridge SensorData
        {
            private get => _sensorData;
            set
            {
                IRfSensorBridge newSensorData = value ?? throw new System.Exception("SensorData cannot be null.");
                if (_sensorData != null)
                    _sensorData.PropertyChanged -= OnSensorDataPropertyChanged;
                _sensorData = newSensorData;
                _sensorData.PropertyChanged += OnSensorDataPropertyChanged;
                // When a saved mode exists, swapping bridges applies it to the new bridge, which
                // drops any unsaved selection.
                if (SavedMode != null)
                {
                    SelectedMode = SavedMode;
                }
            }
        }

        public void ResetSelectedValues()
        {
            // Only visible options named in the selected mode's ConfigurationModels are changed;
            // every other option keeps its current selection.
            foreach (ConfigurationOptionModel option in ConfigurationData[SelectedMode.SourceValue])
            {
                if (option.IsVisible &&
                    SelectedMode.ConfigurationModels.ContainsKey(option.Option))
                {
                    option.SelectedValue = SelectedMode.ConfigurationModels[option.Option];
                }
            }
        }

        public void SaveSelectedMode()
        {
            SavedMode = SelectedMode;
        }

        public void SetSelectedMode(ParsedSampleModeModel mode, bool isSensorSelected)
        {
            // Read before the change because the SelectedMode setter writes the mode string to the
            // bridge, and Bandwidth comes from the bridge.
            int oldBandwidth = Bandwidth;
            // Skips the change when the strings already match. A null mode never equals a mode
            // string, so it falls through and selects SavedMode.
            if (SelectedMode == null || !SelectedMode.ModeString.Equals(mode?.ModeString))
            {
                SelectedMode = mode != null ? GetModeForThisSensor(mode) : SavedMode;
            }

            if (oldBandwidth != Bandwidth)
            {
                if (isSensorSelected)
                {
                    Singleton.Instance.ApplicationState.SelectedSensors.UpdateSelectedBandwidth();
                }

                RaisePropertyChanged(nameof(Bandwidth));
            }
        }

        private ParsedSampleModeModel GetModeForThisSensor(ParsedSampleModeModel mode)
        {
            ParsedSampleModeModel modeThisSensor = null;
            // Looks up the same mode string in this model's own list for that source, so
            // SelectedMode always refers to an instance held here; a source missing from
            // ParsedSampleModes throws KeyNotFoundException.
            foreach (ParsedSampleModeModel modeModel in ParsedSampleModes[mode.SourceValue])
            {
                if (mode.ModeString.Equals(modeModel.ModeString))
                {
                    modeThisSensor = modeModel;
                    break;
                }
            }

            if (modeThisSensor == null)
            {
                throw new System.Exception("Could not find mode");
            }

            return modeThisSensor;
        }

        private void OnSensorDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SensorData.SensorBridgeChannels))
            {
                RaisePropertyChanged(nameof(Channels));
            }
        }
    }
}
