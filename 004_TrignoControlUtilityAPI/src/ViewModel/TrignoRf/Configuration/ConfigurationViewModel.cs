namespace TrignoControlUtility_API.ViewModel.TrignoRf.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using IxdaVik.BaseClasses;
    using TrignoControlUtility_API.Model;
    using TrignoControlUtility_API.Properties;
    using TrignoControlUtility_API.Service.TrignoRf;
    using TrignoControlUtility_API.Utility.Enums;
    using TrignoControlUtility_API.Utility.TrignoRf;
    using TrignoControlUtility_API.Utility.TrignoRf.Enums;
    using TrignoControlUtility_API.ViewModel.TrignoRf.Calibration;

    /// <summary>Represents a view-model for the sensor configuration panel.</summary>
    internal class ConfigurationViewModel : PropertyChangedBase, IConfigurationViewModel
    {
        private readonly ConfigurationOptionDisplayOrganizer _configOptionDisplayOrganizer = new ConfigurationOptionDisplayOrganizer();

        private static readonly ConfigurationSourceHelper _configurationSourceHelper = new ConfigurationSourceHelper();
        private static readonly TrignoSensorTypeHelper _sensorTypeHelper = new TrignoSensorTypeHelper();

        private readonly ApplicationStateModel _applicationState;
        private readonly ConfigurationService _configurationService;
        private readonly TrignoSensorType _sensorType;
        private readonly string _sensorTypeString;

        private KeyValuePair<string, ConfigurationSource> _selectedConfigType;
        private ICollection<ConfigurationOptionRowViewModel> _configurationOptionRows;
        private bool _doApplyAll;
        private string _message;
        private readonly NeuroMapCompatibilityViewModel _neuroMapCompatibilityViewModel;

        /// <summary>Initializes a new instance of the <see cref="ConfigurationViewModel"/> class.</summary>
        /// <param name="applicationState">The Trigno control utility's current state.</param>
        /// <param name="sensorName">The name of the sensor.</param>
        /// <param name="sensorNumber">The number of the sensor corresponding to its channel.</param>
        /// <param name="sensorType">The type of the sensor.</param>
        /// <param name="configurationService">The service handling configuring the sensor.</param>
        /// <param name="calibrationViewModel">The view model for the calibration panel.</param>
        public ConfigurationViewModel(ApplicationStateModel applicationState, string sensorName, int sensorNumber, TrignoSensorType sensorType, ConfigurationService configurationService, ICalibrationSelectionViewModel calibrationViewModel)
        {
            this._applicationState = applicationState;
            // Opening the panel moves the shared state to CONFIGURING, which disables configuring
            // and quick configuration on every sensor until CloseConfiguration sets IDLE.
            this._applicationState.State = ApplicationState.CONFIGURING;
            this.SensorName = sensorName;
            this.SensorNumber = sensorNumber;

            this._sensorType = sensorType;
            this._sensorTypeString = _sensorTypeHelper.ToString(this._sensorType);
            this._configurationService = configurationService;
            this._configurationService.PropertyChanged += this.OnConfigurationServicePropertyChanged;
            // Every exit path must reach CloseConfiguration so this flag and the application state
            // are reset.
            this._configurationService.ConfigurationViewIsOpen = true;
            // A null source list from the service is treated as empty.
            foreach (var option in this._configurationService.ConfigurationSources ?? new List<ConfigurationSource>(0))
            {
                this.ConfigurationSources.Add(new KeyValuePair<string, ConfigurationSource>(_configurationSourceHelper.ToString(option), option));
            }

            var defaultSource = this._configurationService.DefaultConfigurationSource;
            // Selecting the default source triggers the setter, which builds the option rows and
            // asks the service to switch source.
            this.SelectedConfigurationSource = new KeyValuePair<string, ConfigurationSource>(_configurationSourceHelper.ToString(defaultSource), defaultSource);
            this.CalibrationViewModel = calibrationViewModel;
            // Channels are copied once here and again whenever the service reports a Channels
            // change.
            this.CalibrationViewModel.Channels = this._configurationService.Channels;
            calibrationViewModel.CalibrationServiceClosed += this.OnCalibrationServiceClosed;
            // Read once at open; later saves do not update it while the panel is shown.
            this.CurrentMode = this._configurationService.SavedMode.SimplifiedModeString;
            this._neuroMapCompatibilityViewModel = new NeuroMapCompatibilityViewModel(this._sensorType == TrignoSensorType.Galileo, this._configurationService);
        }

        /// <summary>Occurs when the configuration view is closed.</summary>
        public event EventHandler ConfigurationViewClosed;

        /// <summary>
        /// A view model for controlling neuromap configuration; specifically: whether neuromap compatibility is 
        /// enabled, the nature of the input source while in neuromap mode, and setting rate 
        /// to match that of the disk storage application, Sense.
        /// </summary>
        public NeuroMapCompatibilityViewModel NeuroMapCompatibilityViewModel { get { return this._neuroMapCompatibilityViewModel; } }

        /// <summary>Gets the apply-all checkbos string shown on the configuration panel (see Resources for the strings).</summary>
        public string ApplyAllCheckboxContent => string.Format(Resources.ApplyToAll0, this._sensorTypeString);

        /// <summary>Gets or sets a value indicating whether the selected configuarion will be applied to all sensors of this configuration's sensor type.</summary>
        public bool DoApplyAll
        {
            get => this._doApplyAll;
            set => this.SetProperty(ref this._doApplyAll, value);
        }

        /// <summary>Gets a value indicating whether the selected configuarion can be saved.</summary>
        public bool CanSaveConfiguration => this._configurationService.CanSaveConfiguration;

        /// <summary>Gets the view-model for the calibration panel, which is to be concatenated within the configuration panel.</summary>
        public ICalibrationSelectionViewModel CalibrationViewModel { get; }

        /// <summary>Gets the collection of configuration option rows, which accomodate a list of configration-option view-models.</summary>
        public ICollection<ConfigurationOptionRowViewModel> ConfigurationOptionRows
        {
            get => this._configurationOptionRows;
            private set => this.SetProperty(ref this._configurationOptionRows, value);
        }

        /// <summary>Gets the currently assigned device mode, represented by a simplified mode string (e.g., "DS8B1500").</summary>
        /// <remarks>This value will be empty if no mode has been assigned previously, or will otherwise indicate that the assigned configration is a custom configuration type.</remarks>
        public string CurrentMode { get; }

        /// <summary>Gets the currently selected mode, represented by a simplified mode string (e.g., "DS8B1500").</summary>
        public string SelectedMode => this._configurationService.SelectedMode?.SimplifiedModeString ?? "?";

        /// <summary>Gets or sets a value indicating whether to autocomplete configurations.</summary>
        public bool DoAutocompleteConfigurations
        {
            get => this._configurationService.DoAutocompleteConfigurations;
            set
            {
                this._configurationService.DoAutocompleteConfigurations = value;
                this.RaisePropertyChanged("DoAutocompleteConfigurations");
            }
        }

        /// <summary>Gets a value indicating whether the message is visible as an error message.</summary>
        /// <value><c>true</c> if the message is visible; otherwise, <c>false</c>.</value>
        public bool IsMessageVisible => this.Message != null;

        /// <summary>Gets or sets a string displaying to the user about.</summary>
        /// <value>Returns a string.</value>
        public string Message
        {
            get
            {
                return this._message;
            }

            set
            {
                if (this.SetProperty(ref this._message, value))
                {
                    this.RaisePropertyChanged("IsMessageVisible");
                }
            }
        }

        /// <summary>Gets or sets the selected configration source.</summary>
        /// <value>Returns the source.</value>
        public KeyValuePair<string, ConfigurationSource> SelectedConfigurationSource
        {
            get => this._selectedConfigType;
            set
            {
                if (this.SetProperty(ref this._selectedConfigType, value))
                {
                    this.Message = null;
                    // The service call both switches the source and returns the options that the
                    // organizer lays out in rows for this sensor type; the message is cleared
                    // first so a stale error is not shown with the new source.
                    this.ConfigurationOptionRows = this._configOptionDisplayOrganizer.GetDisplay(this._configurationService.SetSelectedConfigurationSource(this._selectedConfigType.Value), this._sensorType);
                    this.RaisePropertyChanged("CanSaveConfiguration");
                }
            }
        }

        /// <summary>Gets the configrable sources supported on this RF Receiver type.</summary>
        /// <value>Returns a collection of sources.</value>
        public ICollection<KeyValuePair<string, ConfigurationSource>> ConfigurationSources { get; } = new ObservableCollection<KeyValuePair<string, ConfigurationSource>>();

        /// <summary>Gets the name of the sensor (e.g., EMG1).</summary>
        public string SensorName { get; }

        /// <summary>Gets the channel number of the sensor.</summary>
        public int SensorNumber { get; }

        /// <summary>Applies the presently displayed configuration to all other sensors of the same type.</summary>
        public void ApplyToAll()
        {
            this._configurationService.ApplyToAll(this._sensorType);
        }

        /// <summary>Clears this configuration.</summary>
        public void ClearConfiguration()
        {
            this._configurationService.ClearConfiguration();
        }

        /// <summary>Sets the selected configuration source (on a non-user-driven event, such as configuring a Galileo sensor in NeuroMap mode).</summary>
        /// <param name="source">The configuration source (type) to select.</param>
        public void SetSelectedConfigurationSource(ConfigurationSource source)
        {
            // Only sources offered by this panel can be selected; an unknown source is ignored.
            foreach (var pair in this.ConfigurationSources)
            {
                if (pair.Value == source)
                {
                    this.SelectedConfigurationSource = pair;
                    return;
                }
            }
        }

        /// <summary>Closes the configuration panel, resetting the configuartion to the last saved value.</summary>
        /// <param name="doCloseView">Determines whether to close the configuration view.</param>
        public void CloseConfiguration(bool doCloseView = true)
        {
            // The service is reverted to the last saved mode before the state goes back to IDLE,
            // so unsaved choices are discarded on close and, after saving, the just-saved mode is
            // reapplied.
            this._configurationService.ConfigureToSavedMode();
            this._applicationState.State = ApplicationState.IDLE;
            TrignoControlUtilityBootstrapper.OverlayViewModel.Hide();
            this._configurationService.ConfigurationViewIsOpen = false;
            // Passing false resets state without raising the close event, so the sensor row keeps
            // its reference to this panel.
            if (doCloseView)
            {
                this.ConfigurationViewClosed?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Saves the configurations and closes the panel.</summary>
        public void SaveExitConfiguration()
        {
            // Applying to all runs before saving, so the other sensors of this type receive the
            // displayed configuration in the same save.
            if (this.DoApplyAll)
            {
                this.ApplyToAll();
            }

            this._configurationService.SaveConfiguration(true);
            this.CalibrationViewModel.SaveChanges();
            this.CloseConfiguration();
        }

        private void OnConfigurationServicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(this._configurationService.CanSaveConfiguration):
                    this.RaisePropertyChanged(nameof(this.CanSaveConfiguration));
                    break;
                case nameof(this._configurationService.Channels): // Update which channels can be calibrated individually.
                    this.CalibrationViewModel.Channels = this._configurationService.Channels;
                    break;
                case nameof(this._configurationService.SelectedMode):
                    this.RaisePropertyChanged(nameof(this.SelectedMode));
                    break;
            }
        }
        
        private void OnCalibrationServiceClosed()
        {
            // Closing the calibration panel saves and exits the whole configuration, applying to
            // all sensors if that box is checked.
            this.SaveExitConfiguration();
        }
    }
}
