/*
 * Represents one RF sensor for the UI. It wraps the sensor's bridge, a configuration model parsed
 * from that bridge, and the sensor's membership in the application's shared set of selected
 * sensors. Changes from the bridge, the configuration and the selection set are raised again as
 * this model's own notifications. Selection flows both ways: setting IsSelected asks the shared
 * set and mirrors the result onto the bridge, while a bridge selection change is routed back
 * through IsSelected. The bridge also gets a callback that resolves calibration ids through the
 * calibration service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using BrariRel.Model;
using BrariRel.Utility.Enums;
using TrignoControlUtility_API.Bridge.TrignoRf;
using TrignoControlUtility_API.Bridge.TrignoRf.Calibration;
using TrignoControlUtility_API.Service.TrignoRf;
using TrignoControlUtility_API.Utility;
using TrignoControlUtility_API.Utility.Enums;
using TrignoControlUtility_API.Utility.TrignoRf.Enums;
using TrignoControlUtility_API.ViewModel;
using TrignoControlUtility_API.ViewModel.TrignoRf.Calibration;
using TrignoControlUtility_API.ViewModel.TrignoRf.Configuration;
using IxdaVik.Enums;
using TrignoControlUtility_API.Service.TrignoRf.ModeParsing;

namespace TrignoControlUtility_API.Model.TrignoRf
{
    internal class TrignoRfSensorModel : TrignoRfSensorModelBase
    {
        private static readonly ModeParsingServiceFactory _modeParsingServiceFactory = new ModeParsingServiceFactory();

        private readonly ApplicationStateModel _applicationState;
        private readonly CalibrationService _calibrationService;
        private ConfigurationModel _configurationModel;
        private IRfSensorBridge _sensorData;
        private bool _isHighlighted;
        private bool _isSelected;
        private bool _isIdentified;
        /// <summary>
        /// Readonly but cleared at the end of the constructor, which C# allows; while it is true,
        /// IsSelected skips the CanSelect check.
        /// </summary>
        private readonly bool _isInitializing = true;

        public TrignoRfSensorModel(
            ApplicationStateModel applicationState,
            IRfSensorBridge sensorData,
            CalibrationService calibrationService)
        {
            _applicationState = applicationState;
            // Changes to the shared selection set can change CanSelect, which
            // OnSelectedSensorsPropertyChanged raises again.
            _applicationState.SelectedSensors.PropertyChanged += OnSelectedSensorsPropertyChanged;
            _sensorData = sensorData;
            // Gives the bridge a way to turn a calibration id into a CalibrationDTO through this
            // model's calibration service.
            _sensorData.GetCalibrationByIdAsync = GetCalibrationByIdAsync;
            _calibrationService = calibrationService;
            _sensorData.PropertyChanged += OnSensorDataPropertyChanged;
            // Must come after the assignments above, because the IsSelected setter uses both the
            // shared set and the bridge. It runs without the CanSelect check because
            // _isInitializing is still true.
            IsSelected = sensorData.IsSelected;
            // Has no effect, since _isIdentified already defaults to false.
            IsIdentified = false;
            _isHighlighted = false;

            // Assigning Configuration also subscribes to it and creates the ConfigurationService.
            ModeParsingService modeParsingService = _modeParsingServiceFactory.CreateModeParsingService(sensorData);
            Configuration = modeParsingService.ConfigurationModel;
            _isInitializing = false;
        }

        public int Bandwidth => SensorData.Bandwidth;

        public bool CanSelect
        {
            get
            {
                bool canSelect = _applicationState.SelectedSensors.CanSelect(this);
                // Selection changes are allowed only in the IDLE or CONFIGURING states. In those
                // states a selected sensor may always be deselected, while an unselected one needs
                // the shared set's approval.
                return (_applicationState.State == ApplicationState.IDLE || _applicationState.State == ApplicationState.CONFIGURING) &&
                        (IsSelected || (!IsSelected && canSelect));
            }
        }

        public IRfSensorBridge SensorData
        {
            get => _sensorData;
            set
            {
                IRfSensorBridge newSensorData = value ?? throw new System.Exception("SensorData cannot be null.");
                // Moves the event subscription and the calibration callback to the new bridge,
                // then hands the bridge to Configuration, which applies the saved mode to it.
                _sensorData.PropertyChanged -= OnSensorDataPropertyChanged;
                _sensorData = newSensorData;
                _sensorData.GetCalibrationByIdAsync = GetCalibrationByIdAsync;
                _sensorData.PropertyChanged += OnSensorDataPropertyChanged;
                Configuration.SensorData = SensorData;
                RaisePropertyChanged(nameof(SensorNumber));
                RaisePropertyChanged(nameof(BatteryPercentage));
                RaisePropertyChanged(nameof(IsIdentified));
            }
        }

        public ConfigurationModel Configuration
        {
            get => _configurationModel;
            private set
            {
                // Detaches from the previous configuration so its events stop reaching this model,
                // then builds a new ConfigurationService for the new configuration.
                if (_configurationModel != null)
                {
                    _configurationModel.PropertyChanged -= OnConfigurationModelPropertyChanged;
                }
                _configurationModel = value;
                _configurationModel.PropertyChanged += OnConfigurationModelPropertyChanged;
                ConfigurationService = new ConfigurationService(_applicationState, this, Configuration);
            }
        }

        public ConfigurationService ConfigurationService { get; private set; }

        public ICollection<ConfigurationSource> ConfigurationTypes => Configuration.ConfigurationTypes;

        public string DefaultName => SensorData.DefaultName;

        public string FirmwareVersion => SensorData.FirmwareVersion;

        public bool IsHighlighted
        {
            get => _isHighlighted;
            set
            {
                if (_isHighlighted != value)
                {
                    SetProperty(ref _isHighlighted, value);
                }
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set 
            {
                if (value != _isSelected)
                {
                    // Outside construction, requests made while CanSelect is false are ignored
                    // without any notification.
                    if (_isInitializing || CanSelect)
                    {
                        bool isSelectedValue = _applicationState.SelectedSensors.Contains(this);
                        if (value && !isSelectedValue)
                        {
                            // The stored state is whatever Select returns, so a refused selection
                            // leaves the sensor unselected while IsSelected is still raised.
                            _isSelected = _applicationState.SelectedSensors.Select(this, true);
                            RaisePropertyChanged(nameof(IsSelected));
                        }
                        else if (!value && isSelectedValue)
                        {
                            _applicationState.SelectedSensors.Deselect(this, true);
                            SetProperty(ref _isSelected, value);
                        }

                        // Copies the result to the bridge only when the two differ. If the bridge
                        // then raises IsSelected, OnSensorDataPropertyChanged sets the same value
                        // back, and the check at the top of this setter ends the round trip.
                        if (SensorData.IsSelected != _isSelected)
                        {
                            SensorData.IsSelected = _isSelected;
                        }

                        RaisePropertyChanged(nameof(CanSelect));
                    }
                }
            }
        }

        public bool IsIdentified
        {
            // Reads come from the bridge; IdentifySensor sets the bridge flag, and bridge events
            // raise this property again.
            get => SensorData.IsIdentified;
            set
            {
                if (_isIdentified != value)
                {
                    SetProperty(ref _isIdentified, value);
                }
            }
        }

        public int PowerOnCount => SensorData.PowerOnCount;

        public int PowerOnTimeSeconds => SensorData.PowerOnTimeSeconds;

        /// <summary>
        /// Uses the saved mode's source whenever no mode is selected.
        /// </summary>
        public ConfigurationSource SelectedConfigurationType => Configuration.SelectedMode != null ? Configuration.SelectedMode.SourceValue : Configuration.SavedMode.SourceValue;

        public int SensorId => SensorData.SensorId;

        public string SensorName
        {
            get => SensorData.SensorName;
            set => SensorData.SensorName = value;
        }

        public TrignoSensorType SensorType => (TrignoSensorType)SensorData.SensorType;

        public int SensorNumber => SensorData.SensorNumber;

        public float BatteryPercentage => SensorData.BatteryPercentage;

        public void CleanUpForRemoval()
        {
            // Leaves the shared set and clears both flags directly, without raising notifications
            // or touching the bridge.
            _applicationState.SelectedSensors.Deselect(this, true);
            _isSelected = false;
            _isIdentified = false;
        }

        public async Task IdentifySensor()
        {
            // The bridge flag is set before the identify call is awaited, and IsIdentified is
            // raised only after that call completes.
            SensorData.IsIdentified = true;
            await SensorData.IdentifySensor();
            RaisePropertyChanged(nameof(IsIdentified));
        }

        public void HandleConfigurationUpdating()
        {
            SensorData.HandleConfigurationUpdating();
        }

        public IConfigurationViewModel OpenConfiguration()
        {
            // Both view models share this sensor's ConfigurationService, and the bridge receives
            // the configuration view model before it is returned.
            ICalibrationSelectionViewModel calibrationSelectionViewModel = new CalibrationSelectionViewModel(_applicationState, ConfigurationService, _calibrationService, this);
            IConfigurationViewModel configurationViewModel = new ConfigurationViewModel(_applicationState, SensorName, SensorNumber, SensorType, ConfigurationService, calibrationSelectionViewModel);
            SensorData.OpenConfiguration(configurationViewModel);
            return configurationViewModel;
        }
        
        private async Task<CalibrationDTO> GetCalibrationByIdAsync(int calibrationId)
        {
            // Id -1 stands for the default calibration, which is an empty channel list and needs
            // no lookup.
            if (calibrationId == -1)
            {
                return new CalibrationDTO(CalibrationType.DEFAULT, calibrationId, "Default Calibration", new List<ChannelCalibrationDTO>());
            }

            // SingleOrDefault throws if two calibrations share the id; an unknown id, or a sensor
            // with no stored calibrations, falls back to the default as id -1 does.
            CalibrationModel calibration = (await _calibrationService.GetCalibrationsAsync(SensorId))?.SingleOrDefault(c => c.CalibrationId == calibrationId);
            if (calibration == null)
            {
                return new CalibrationDTO(CalibrationType.DEFAULT, -1, "Default Calibration", new List<ChannelCalibrationDTO>());
            }
            List<ChannelCalibrationDTO> channels = new List<ChannelCalibrationDTO>();
            UnitHelper unitHelper = new UnitHelper();
            // Each channel becomes its (input, output) points converted to doubles in stored
            // order, together with its internal name and its output unit as text from UnitHelper.
            foreach (ChannelModel channel in calibration.Channels)
            {
                List<Tuple<double, double>> dataPoints = new List<Tuple<double, double>>();
                foreach (DataPointModel dataPoint in channel.DataPoints)
                {
                    dataPoints.Add(Tuple.Create((double)dataPoint.InputValue.Value, (double)dataPoint.OutputValue.Value));
                }
                channels.Add(new ChannelCalibrationDTO(dataPoints, channel.InternalName, unitHelper.ToString(channel.OutputUnit)));
            }

            // The requested id is returned as given, unlike the fallback above, which reports -1.
            return new CalibrationDTO(calibration.Type, calibrationId, calibration.Name, channels);
        }

        private void OnConfigurationModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Bandwidth is raised again under the same name, while changes to the saved or
            // selected mode surface as SelectedConfigurationType.
            if (e.PropertyName == nameof(ConfigurationModel.Bandwidth))
            {
                RaisePropertyChanged(e.PropertyName);
            }
            else if (e.PropertyName == nameof(ConfigurationModel.SavedMode) ||
                     e.PropertyName == nameof(ConfigurationModel.SelectedMode))
            {
                RaisePropertyChanged(nameof(SelectedConfigurationType));
            }
        }

        private void OnSelectedSensorsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectedSensorsModel.Sensors))
            {
                RaisePropertyChanged(nameof(CanSelect));
            }
        }

        private void OnSensorDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // SensorNumber, BatteryPercentage and IsIdentified are raised again on this model. A
            // selection change is fed through the IsSelected setter, so the shared set stays in
            // step with the bridge.
            if (e.PropertyName == nameof(IRfSensorBridge.SensorNumber))
            {
                RaisePropertyChanged(e.PropertyName);
            }
            else if (e.PropertyName == nameof(IRfSensorBridge.BatteryPercentage))
            {
                RaisePropertyChanged(nameof(BatteryPercentage));
            }
            else if (e.PropertyName == nameof(IRfSensorBridge.IsIdentified))
            {
                RaisePropertyChanged(nameof(IsIdentified));
            }
            else if (e.PropertyName == nameof(IRfSensorBridge.IsSelected))
            {
                IsSelected = SensorData.IsSelected;
            }
        }
    }
}
