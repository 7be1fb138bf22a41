namespace TrignoControlUtility_API.ViewModel.TrignoRf
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using TrignoControlUtility_API.Model;
    using TrignoControlUtility_API.Model.TrignoRf;
    using TrignoControlUtility_API.Properties;
    using TrignoControlUtility_API.Utility.Converters;
    using TrignoControlUtility_API.Utility.Enums;
    using TrignoControlUtility_API.Utility.TrignoRf.Converters;
    using TrignoControlUtility_API.Utility.TrignoRf.Enums;
    using TrignoControlUtility_API.ViewModel.TrignoRf.Configuration;
    using IxdaVik.Commands;
    using IxdaVik.Resources;

    /// <summary>Class <c>TrignoRfSensorViewModel</c> models a view-model for a Trigno RF sensor.</summary>
    internal class TrignoRfSensorViewModel : TrignoRfSensorViewModelBase
    {
        /// <summary>
        /// The application state is shared with other view-models, so setting it here (during
        /// identification) changes what every sensor row shows and allows.
        /// </summary>
        private readonly TrignoControlUtility_API.Model.ApplicationStateModel _applicationState;
        private readonly IxdaVik.Commands.DelegateCommand _configureCommand;
        private readonly IxdaVik.Commands.DelegateCommand _resetNameCommand;
        private readonly AsyncCommand _sensorIdentificationCommand;

        /// <summary>
        /// These helpers are static and shared by every sensor row, so they must keep no per-sensor
        /// state.
        /// </summary>
        private static readonly SensorStateToOpacityConverter _opacityConverter = new SensorStateToOpacityConverter();
        private static readonly ConfigurationSourceHelper _configurationSourceHelper = new ConfigurationSourceHelper();
        private static readonly TrignoSensorTypeHelper _sensorTypeHelper = new TrignoSensorTypeHelper();
        private static readonly SensorTypeToImagePathConverter _typeToImageConverter = new SensorTypeToImagePathConverter();
        private static readonly ModeStringDisplayConverter _modeStringConverter = new ModeStringDisplayConverter();

        private bool _isMouseOver;

        /// <summary>Initializes a new instance of the <see cref="TrignoRfSensorViewModel"/> class.</summary>
        /// <param name="applicationState">The Trigno control utility's current state.</param>
        /// <param name="model">The Trigno RF sensor model of this view-model.</param>
        public TrignoRfSensorViewModel(TrignoControlUtility_API.Model.ApplicationStateModel applicationState, TrignoRfSensorModel model)
        {
            this._applicationState = applicationState;
            // These subscriptions are never removed here, so the application state and the model
            // keep this view-model alive as long as they live.
            this._applicationState.PropertyChanged += this.OnApplicationStatePropertyChanged;
            this.Model = model;
            this.Model.PropertyChanged += this.OnSensorModelPropertyChanged;

            this._configureCommand = new IxdaVik.Commands.DelegateCommand(this.OnConfigure, this.CanConfigure);
            this._resetNameCommand = new IxdaVik.Commands.DelegateCommand(this.OnResetName, obj => true);
            this._sensorIdentificationCommand = new AsyncCommand(this.OnSensorIdentification, this.HandleIdentificationException);
            // The second argument is passed through unchanged as the button's glyph text.
            this.IdentificationButtonContent = new ButtonContent(this.SensorIdentificationCommand, "&#xE1A3;");
        }

        /// <inheritdoc/>
        public override TrignoRfSensorModel Model { get; }

        /// <summary>Gets the total bandwidth consumtion of the sensor.</summary>
        /// <value>Returns an integer in Hz.</value>
        public int Bandwidth => this.Model.Bandwidth;

        /// <summary>Gets a value indicating whether the Sensor can be selected for configuration.</summary>
        /// <value><c>true</c> if the sensor can be selected; otherwise, <c>false</c>.</value>
        public bool CanSelect => this.Model.CanSelect;

        /// <summary>Gets a value indicating whether the configurations can be selected or quickly configured.</summary>
        /// <value><c>true</c> if the sensor can be selected or quickly configured; otherwise, <c>false</c>.</value>
        public bool CanQuickConfigure => this._applicationState.State == ApplicationState.IDLE;

        /// <summary>Gets the button content for the identification button.</summary>
        public ButtonContent IdentificationButtonContent { get; }

        /// <summary>Gets a list of strings representating the possible configuration sources with which this sensor can be configured.</summary>
        public System.Collections.Generic.ICollection<string> ConfigurationTypes
        {
            // A new list is built on every read, so bindings see a fresh collection rather than a
            // live one.
            get
            {
                System.Collections.Generic.ICollection<string> result = new System.Collections.Generic.List<string>();

                foreach (ConfigurationSource type in this.Model.ConfigurationTypes)
                {
                    result.Add(_configurationSourceHelper.ToString(type));
                }

                return result;
            }
        }

        /// <summary>Gets the <c>ConfigurationViewModel</c> being viewed in the configuration panel or null if none is open.</summary>
        public ConfigurationViewModel Configuration { get; private set; }

        /// <summary>Gets a string representing the version number of the firmware of this sensor.</summary>
        public string FirmwareVersion => this.Model.FirmwareVersion;

        /// <summary>Gets the path of the image corresponding to the type of this sensor.</summary>
        /// <value>Returns a string.</value>
        public string ImagePath => _typeToImageConverter.GetImagePath(this.Model.SensorType, !this.IsSelected);

        /// <summary>Gets or sets a value indicating whether to highlight the sensor with a "PAIR NEW SENSOR HERE" message.</summary>
        /// <value><c>true</c> if the sensor should be highlighted; otherwise <c>false</c>.</value>
        public bool IsHighlighted
        {
            get => this.Model.IsHighlighted;
            set => this.Model.IsHighlighted = value;
        }

        /// <summary>Gets or sets a value indicating whether the user is hovering the mouse over the component.</summary>
        /// <value><c>true</c> if the user is hovering the mouse over the component; otherwise, <c>false</c>.</value>
        public bool IsMouseOver
        {
            get => this._isMouseOver;
            set => this.SetProperty(ref this._isMouseOver, value, "Opacity");
        }

        /// <summary>Gets a value indicatng whether the sensor name can be updated.</summary>
        /// <value><c>true</c> if the name is read only; otherwise <c>false</c>.</value>
        public bool IsNameReadOnly => this._applicationState.State == ApplicationState.STREAMING;

        /// <summary>Gets a value indicating whether the sensor has been selected.</summary>
        /// <value><c>true</c> if the sensor has been selected; otherwise, <c>false</c>.</value>
        public bool IsSelected
        {
            get => this.Model.IsSelected;
            set => this.Model.IsSelected = value;
        }

        /// <summary>Gets or sets a value indicating whether the sensor is currently being identified.</summary>
        /// <value>Returns a boolean.</value>
        public bool IsIdentified
        {
            get => this.Model.IsIdentified;
            set => this.Model.IsIdentified = value;
        }

        /// <summary>Gets the sensor's opacity, indicating whether the sensor has been selected and is truly present.</summary>
        public double Opacity => _opacityConverter.GetOpacity(this.IsSelected, this.IsMouseOver);

        /// <summary>Gets or sets the string representing the configuration type assigned to this sensor.</summary>
        /// <remarks>Setting this property invokes the model service to reconfigure all selected sensors.</remarks>
        public string SelectedConfigurationType
        {
            get => _configurationSourceHelper.ToString(this.Model.SelectedConfigurationType);

            set
            {
                // Sources are matched by their display string, so two sources that display the
                // same text resolve to the first one listed; an unknown string changes nothing.
                foreach (ConfigurationSource type in this.Model.ConfigurationTypes)
                {
                    if (_configurationSourceHelper.ToString(type).Equals(value))
                    {
                        // The mode is captured before switching so it can be restored if the new
                        // source exceeds the total bandwidth of the selected sensors.
                        var originalMode = this.Model.Configuration.SelectedMode;
                        // Calibration is dropped before the source changes, and it is not restored
                        // if the change is rolled back below.
                        this.Model.SensorData.RemoveCalibration();
                        this.Model.ConfigurationService.SetSelectedConfigurationSource(type);

                        // If invalid bandwidth...
                        if (this._applicationState.SelectedSensors.IsValid == false)
                        {
                            // ...reset, fire command.
                            this.Model.Configuration.SetSelectedMode(originalMode, this.IsSelected);
                            // The restored mode is saved again and the configuration panel is
                            // opened, so the user lands in the panel to pick a source that fits.
                            this.Model.Configuration.SaveSelectedMode();
                            this.ConfigureCommand.Execute(null);

                            // ...if (configuration open), display error in configuration panel.
                            if (this.Configuration != null)
                            {
                                // The panel is set to the rejected source so the error message
                                // refers to what the user chose; the message is set after, because
                                // selecting a source clears it.
                                this.Configuration.SetSelectedConfigurationSource(type);
                                this.Configuration.Message = string.Format(Resources.CouldNotConfigureTo0SystemSMaximumBandwidthExceeded, _configurationSourceHelper.ToString(type));
                            }
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>Gets a string representation of the Sensor ID (zero-basd index in the list, not necessarily the channel number).</summary>
        public string SensorId => this.Model.SensorId.ToString();

        /// <summary>Gets or sets the sensor name provided by the user.</summary>
        public string SensorName
        {
            get => this.Model.SensorName;
            // An empty name falls back to the model's default name; null is stored as given.
            set => this.Model.SensorName = value == "" ? this.Model.DefaultName : value;
        }

        /// <summary>Gets the string representation of the sensor type.</summary>
        public string SensorType => _sensorTypeHelper.ToString(this.Model.SensorType);

        /// <summary>Gets the integer string representation of the sensor channel number.</summary>
        public string SensorNumber => this.Model.SensorNumber.ToString();

        /// <summary>Gets the string representing the current mode number.</summary>
        public string ModeNumber => this.Model.Configuration.SelectedModeNumber.ToString();

        /// <summary>Gets the string representation of the selected mode string.</summary>
        public string ModeString => _modeStringConverter.GetDisplayString(this.Model.Configuration.SelectedMode.ModeString);

        /// <summary>Gets the integer string representing the number of times the sensor has been powered-up.</summary>
        public string PowerOnCount => this.Model.PowerOnCount.ToString();

        /// <summary>Gets the string representing the sensor percentage.</summary>
        public string SensorPercentage => Math.Round((double)(this.Model.BatteryPercentage * 100f)).ToString();

        /// <summary>Gets the string representing the amount of time the sensor has been powered-up.</summary>
        public string TimeOn
        {
            get
            {
                // Whole hours are counted past 24, e.g. 90000 s gives "25h 0m 0s".
                var ts = new TimeSpan(0, 0, this.Model.PowerOnTimeSeconds);
                return $"{(int)ts.TotalHours}h {ts:%m}m {ts:%s}s";
            }
        }

        /// <summary>Gets the configure command of this view-model.</summary>
        public ICommand ConfigureCommand => this._configureCommand;

        /// <summary>Gets the reset name command of this view-model.</summary>
        public ICommand ResetNameCommand => this._resetNameCommand;

        /// <summary>Gets the sensor identification command of this view-model.</summary>
        public ICommand SensorIdentificationCommand => this._sensorIdentificationCommand;

        /// <summary>Updates the properties of this view-model.</summary>
        public void Update()
        {
            // Called from outside when selection eligibility or the application state may have
            // changed, so the configure button re-evaluates whether it is enabled.
            this.RaisePropertyChanged("CanSelect");
            _configureCommand?.InvokeCanExecuteChanged();
        }

        /// <summary>Determines whether the configure command can be executed.</summary>
        /// <param name="commandParameter">Unused value.</param>
        /// <returns>A <c>bool</c> value.</returns>
        public bool CanConfigure(object commandParameter)
        {
            // Configuration is only offered while idle; the panel itself moves the state to
            // CONFIGURING, which disables this command for every sensor.
            return this._applicationState.State == ApplicationState.IDLE;
        }

        private void OnConfigure(object commandParameter)
        {
            // The cast yields null if the model returns another configuration view-model type, and
            // the event subscription below would then throw.
            this.Configuration = this.Model.OpenConfiguration() as ConfigurationViewModel;
            TrignoControlUtilityBootstrapper.OverlayViewModel.Show();
            // Subscribing after Show means the handler is attached before any user input can close
            // the panel.
            this.Configuration.ConfigurationViewClosed += this.OnConfigurationViewClosed;
        }

        private void OnResetName(object commandParameter)
        {
            // Going through SensorName applies the empty-name rule, so this restores the default
            // name.
            this.SensorName = "";
            // Raised explicitly because setting the model does not by itself notify this
            // view-model's SensorName binding.
            this.RaisePropertyChanged(nameof(this.SensorName));
        }

        private async Task OnSensorIdentification()
        {
            this.IsIdentified = true;
            // The state is set to STREAMING during identification, which makes names read-only and
            // blocks configuring; it returns to IDLE when identification completes or fails.
            this._applicationState.State = ApplicationState.STREAMING;
            try
            {
                await this.Model.IdentifySensor().ConfigureAwait(true);
            }
            finally
            {
                this._applicationState.State = ApplicationState.IDLE;
            }

            this.RaisePropertyChanged(nameof(this.IsIdentified));
        }

        private void OnApplicationStatePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this._applicationState.State))
            {
                this.RaisePropertyChanged("CanQuickConfigure");
                this.RaisePropertyChanged("IsNameReadOnly");
            }
        }

        private void OnConfigurationViewClosed(object sender, EventArgs e)
        {
            this.Configuration = null;
        }

        private void OnSensorModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var changedRaiseParent = new string[] { nameof(this.Bandwidth), nameof(this.CanSelect), nameof(this.SelectedConfigurationType),
                nameof(this.IsHighlighted), nameof(this.IsSelected), nameof(this.SensorId), nameof(this.SensorNumber) };
            // Selection changes the image and opacity, which are derived from it, so those
            // bindings are refreshed too.
            if (e.PropertyName == nameof(this.IsSelected))
            {
                this.RaisePropertyChanged("ImagePath");
                this.RaisePropertyChanged("Opacity");
            }

            // Only these names are forwarded as-is because they exist on both the model and this
            // view-model under the same name.
            if (changedRaiseParent.Contains(e.PropertyName))
            {
                this.RaisePropertyChanged(e.PropertyName);
            }
            else if (e.PropertyName == "BatteryPercentage")
            {
                this.RaisePropertyChanged("SensorPercentage");
            }
        }

        /// <summary>Called when an exception occurs during the identification process.</summary>
        /// <param name="ex">The exception object.</param>
        protected void HandleIdentificationException(Exception ex)
        {
            // The bridge clears the flag only after a successful run, so a failed sensor would
            // otherwise be identified again ahead of the next one.
            this.Model.SensorData.IsIdentified = false;
            CustomMessageBox.Show(Evrelix.WpfToolkit.Properties.Resources.IdentifySensor, Resources.FailedToIdentifySensor);
        }
    }
}
