/*
 * Links one sensor's configuration model to the configuration screen. It chooses which source's
 * options are active, turns the options picked there into a single sample mode, and saves or
 * applies that mode. Option view models come from GetViewModels, which also creates the option
 * service whose change events feed CanSaveConfiguration. Changes to the model's channels and to
 * the application's selected sensors are re-raised here as property changes. SetSelectedMode is
 * the path that pushes a mode into the model, and it skips modes whose string is unchanged.
 */
using IxdaVik.BaseClasses;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TrignoControlUtility_API.Bridge.Common;
using TrignoControlUtility_API.Model;
using TrignoControlUtility_API.Model.TrignoRf;
using TrignoControlUtility_API.Utility.TrignoRf;
using TrignoControlUtility_API.Utility.TrignoRf.EventArguments;
using TrignoControlUtility_API.Utility.TrignoRf.Enums;
using TrignoControlUtility_API.Utility.TrignoRf.ModeParsers.SpecialModes;
using TrignoControlUtility_API.ViewModel.TrignoRf.Configuration;

namespace TrignoControlUtility_API.Service.TrignoRf {
	internal class ConfigurationService : PropertyChangedBase
	{
		private const bool DO_AUTOCOMPLETE = false;
		private readonly ApplicationStateModel _applicationState;
		private readonly ConfigurationModel _configurationModel;
		private readonly TrignoRfSensorModel _sensorModel;

		private ParsedSampleModeModel? _selectedMode;
		private ConfigurationOptionService? _optionService;
		private ConfigurationSource _selectedConfigurationSource;

		#region Constructor(s)
		public ConfigurationService(
			ApplicationStateModel applicationState, 
			TrignoRfSensorModel sensorModel,
			ConfigurationModel configurationModel)
		{
			_applicationState = applicationState;
			_applicationState.SelectedSensors.PropertyChanged += OnSelectedSensorsPropertyChanged;

			_sensorModel = sensorModel;
			_configurationModel = configurationModel;
			_configurationModel.PropertyChanged += OnConfigurationModelPropertyChanged;
			_configurationModel.ResetSelectedValues();


			// The active source is taken from the currently selected mode, and it decides which
			// option list ConfigurationOptionModels returns.
			_selectedConfigurationSource = _configurationModel.SelectedMode.SourceValue;
			SelectedMode = _configurationModel.SelectedMode;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The getter has side effects. While the view is open, it recomputes SelectedMode from the
		/// options (null if any visible option is unset) and pushes that mode, or the saved mode,
		/// into the model without resetting values. For a selected sensor, the result also requires
		/// the selected-sensors set to be valid.
		/// </summary>
		public bool CanSaveConfiguration
		{
			get
			{
				var allValid = true;
				foreach (var option in ConfigurationOptionModels)
				{
					if (option.IsVisible && option.SelectedValue == null)
					{
						allValid = false;
						break;
					}
				}

				if (ConfigurationViewIsOpen)
				{
					SelectedMode = allValid ? GetSelectedMode() : null;
					var mode = SelectedMode ?? _configurationModel.SavedMode;
					SetSelectedMode(mode, false);
				}

				if (_sensorModel.IsSelected)
					return _applicationState.SelectedSensors.IsValid && allValid;
				return allValid;
			}
		}

		public IEnumerable<ISensorChannelBridge> Channels
			=> _configurationModel.Channels;

		public ICollection<ConfigurationSource> ConfigurationSources
			=> _configurationModel.ConfigurationData.Keys;

		public bool ConfigurationViewIsOpen { get; set; }

		public ParsedSampleModeModel? SelectedMode
		{
			get => _selectedMode;
			private set => SetProperty(ref _selectedMode, value);
		}

		public ParsedSampleModeModel SavedMode
			=> _configurationModel.SavedMode;

		public ConfigurationSource DefaultConfigurationSource
			=> _configurationModel.SavedMode.SourceValue;

		public bool DoAutocompleteConfigurations 
		{
			// Reads stay false, and writes are dropped, until GetViewModels has created an option
			// service.
			get => _optionService is not null ? _optionService.DoAutocompleteConfigurations : false;
			set
			{ 
				if (_optionService is not null)
					_optionService.DoAutocompleteConfigurations = value;
			}
		}

		private ICollection<ConfigurationOptionModel> ConfigurationOptionModels
			=> _configurationModel.ConfigurationData[_selectedConfigurationSource];
		#endregion

		#region Methods
		public void ApplyToAll(TrignoSensorType sensorType)
		{
			// Saving first means the mode passed in the event is the one just stored.
			SaveConfiguration();
			ApplyConfigurationToAll?.Invoke(this, 
				new(_sensorModel.SensorId, sensorType, _configurationModel.SelectedMode));
		}

		public void ClearConfiguration()
		{
			_optionService?.ClearSelected();

			// After clearing, the model falls back to the saved mode, and listeners are told to
			// re-check whether saving is possible.
			SetSelectedMode(_configurationModel.SavedMode, false);
			RaisePropertyChanged(nameof(CanSaveConfiguration));
		}

		public void ConfigureToSavedMode()
		{
			// update mode only if not waiting on the device to report the current mode
			if (_applicationState.State == Utility.Enums.ApplicationState.CONFIGURING)
			{
				SetSelectedMode(_configurationModel.SavedMode, true);
			}
		}

		public void SaveConfiguration(bool shouldNotifyUpdate = false)
		{
			_configurationModel.SaveSelectedMode();
			if (shouldNotifyUpdate)
			{
				_sensorModel.HandleConfigurationUpdating();
			}
				
		}

		public ConfigurationSource GetSelectedConfigurationSource()
			=> _selectedConfigurationSource;

		/// <summary>
		/// Switches the source, then applies a mode at once if the view is closed. That mode is the
		/// one matching the current picks when every visible option has a value, otherwise
		/// GetDefaultMode's choice, and it is followed by a save that notifies the sensor. The
		/// returned view models always reflect the new source.
		/// </summary>
		public ICollection<ConfigurationOptionViewModel> SetSelectedConfigurationSource(ConfigurationSource configurationSource)
		{
			_selectedConfigurationSource = configurationSource;

			var allValid = true;
			foreach (var option in ConfigurationOptionModels)
			{
				if (option.IsVisible && option.SelectedValue == null)
				{
					allValid = false;
					break;
				}
			}

			// do not set mode/apply configuration if the configuration view is open
			if (!ConfigurationViewIsOpen)
			{
				var mode = allValid ? GetSelectedMode() : GetDefaultMode(); // selected mode if all valid, default mode if not
				SetSelectedMode(mode, true);
				SaveConfiguration(true);
			}

			return GetViewModels();
		}

		public void SetSelectedMode(ParsedSampleModeModel? mode, bool resetSelectedValues)
		{
			// do not set selected mode if the new mode is identical to the old one, as this causes infinite loops
			if (mode is null || !mode.ModeString.Equals(_configurationModel.SelectedMode.ModeString))
			{
				_configurationModel.SetSelectedMode(mode, _sensorModel.IsSelected);
				if (resetSelectedValues)
					_configurationModel.ResetSelectedValues();
			}
		}

		private ParsedSampleModeModel GetDefaultMode()
		{
			// Sensor types with a special mode for this source return it directly; the
			// null-forgiving operator assumes that mode is present in the list.
			var modes = _configurationModel.ParsedSampleModes[_selectedConfigurationSource];
			// default to a special mode if the sensor offers one
			switch (_sensorModel.SensorType)
			{
				case TrignoSensorType.Avanti:
					if (_selectedConfigurationSource == ConfigurationSource.ANALOG_OUT)
						return GetSampleModeByModeString(modes, AvantiSpecialModes.AnalogOutAccMode)!;
					break;
				case TrignoSensorType.Maize:
					if (_selectedConfigurationSource == ConfigurationSource.EMG)
						return GetSampleModeByModeString(modes, MaizeSpecialModes.Default16ChEMGMode)!;
					break;
			}

			// default to a mode (preferably without an active RMS channel, if some are available)
			var noRms = modes.Where(m => !m.ModeString.ToLowerInvariant().Contains("rms")).ToArray();
			if (noRms.Length != 0)
				return noRms.First();
			else
				return modes.First();
		}

		/// <summary>
		/// Narrows the source's modes option by option: for each visible option, only modes whose
		/// configuration maps that option to its selected value are kept. Example: with modes A, B
		/// and C, if the first option's pick matches A and B and the second's matches only B, B is
		/// left. Every visible option needs a selected value here.
		/// </summary>
		private ParsedSampleModeModel GetSelectedMode()
		{
			var modes = _configurationModel.ParsedSampleModes[_selectedConfigurationSource];
			foreach (var option in ConfigurationOptionModels)
			{
				var selectedModes = new List<ParsedSampleModeModel>();
				if (option.IsVisible) 
				{
					foreach (var mode in modes)
					{
						foreach (var config in mode.Configurations)
						{
							if (config.Key == option.Option && config.Value == option.SelectedValue!.Value)
								selectedModes.Add(mode);
						}
					}
					modes = selectedModes;
				}	
			}
			
			// If more than one mode survives, an exception is thrown that lists every candidate.
			if (modes.Count != 1)
			{
				var msg = $"{modes.Count} modes found for given configuration.";
				if (modes.Count > 0)
				{
					msg += "\r\nModes:";
					foreach (var mode in modes)
						msg += "\r\n" + mode.ModeString;

					throw new(msg);
				}
			}
			
			return modes.First();
		}

		private ICollection<ConfigurationOptionViewModel> GetViewModels()
		{
			var viewModels = new List<ConfigurationOptionViewModel>();
			// Each call builds a new option service over the same option models, carrying over the
			// current autocomplete setting, and replaces the stored service at the end.
			var optionService = new ConfigurationOptionService(ConfigurationOptionModels, DoAutocompleteConfigurations);
			optionService.SelectedValueChanged += OnConfigurationOptionServiceSelectedValueChanged;

			foreach (var option in ConfigurationOptionModels)
			{
				// Hidden options get no view model, though the option service still handles them.
				if (option.IsVisible)
				{
					var valueViewModels = new List<ConfigurationValueViewModel>();
					foreach (var value in option.Values)
					{
						valueViewModels.Add(new ConfigurationValueViewModel(value));
					}

					viewModels.Add(new ConfigurationOptionViewModel(option, valueViewModels, optionService));
				}
			}

			_optionService = optionService;
			return viewModels;
		}

		private static ParsedSampleModeModel? GetSampleModeByModeString(IEnumerable<ParsedSampleModeModel> sampleModes, string modeString)
			=> sampleModes.SingleOrDefault(m => m.ModeString == modeString);
		#endregion

		#region Events
		public event EventHandler<ApplyConfigurationToAllEventArgs>? ApplyConfigurationToAll;

		private void OnConfigurationModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(ConfigurationModel.Channels))
				RaisePropertyChanged(nameof(Channels));
		}

		/// <summary>
		/// Any pick in the option service prompts listeners to re-read CanSaveConfiguration, which
		/// in turn updates the selected mode.
		/// </summary>
		private void OnConfigurationOptionServiceSelectedValueChanged(object? sender, EventArgs e)
			=> RaisePropertyChanged(nameof(CanSaveConfiguration));

		private void OnSelectedSensorsPropertyChanged(object? sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(SelectedSensorsModel.Sensors))
				RaisePropertyChanged(nameof(CanSaveConfiguration));
		}
		#endregion
	}
}
