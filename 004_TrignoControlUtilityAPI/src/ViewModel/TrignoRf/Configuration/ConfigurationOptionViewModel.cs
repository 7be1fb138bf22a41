namespace TrignoControlUtility_API.ViewModel.TrignoRf.Configuration
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using IxdaVik.BaseClasses;
    using TrignoControlUtility_API.Model.TrignoRf;
    using TrignoControlUtility_API.Properties;
    using TrignoControlUtility_API.Service.TrignoRf;
    using TrignoControlUtility_API.Utility.Converters;

    /// <summary>This class models a single Configuration Option, such as "emgRate".</summary>
    internal class ConfigurationOptionViewModel : PropertyChangedBase
    {
        private readonly ConfigurationOptionModel _model;
        private readonly ConfigurationOptionService _optionService;

        private ConfigurationValueViewModel _selectedValue;

        /// <summary>Initializes a new instance of the <see cref="ConfigurationOptionViewModel"/> class.</summary>
        /// <param name="model">The model of this view model.</param>
        /// <param name="values">The possible values for this option.</param>
        /// <param name="optionService">The service handling the option selection process.</param>
        public ConfigurationOptionViewModel(ConfigurationOptionModel model, ICollection<ConfigurationValueViewModel> values, ConfigurationOptionService optionService)
        {
            this._model = model;
            this._model.PropertyChanged += this.OnConfigurationOptionModelPropertyChanged;
            this._optionService = optionService;
            this.Values = values;
            // The IMU source option is singled out by its raw name, both for top-row styling and
            // for display text.
            this.ForcedTopRowOption = model.Option == "imuSource";
            // With no selected model value, SelectedValue stays null until the model raises a
            // change.
            if (this._model.SelectedValue != null)
            {
                this.UpdateSelectedValueFromModel();
            }
        }

        // This is used directly by the view: if true, change the style of the option name.
        public bool ForcedTopRowOption { get; }

        // This is used directly by the view.
        public bool CanClear => this._model.CanClear;

        // This is used directly by the view.
        public bool HasOnlyOneValue => this.Values.Count == 1;

        // This is used directly by the view.
        public bool HasManyValues => !this.HasOnlyOneValue;

        // This is used directly by the view.
        public bool IsCanClearButtonEnabled => this.CanClear && this.HasManyValues;

        // This is used directly by the view.
        public string Option => this.OptionToDisplayString(this._model.Option);

        // This is used directly by the view. This is called by the value-changed event-handler on all option-value controls. Updates the View to include the current value.
        public ConfigurationValueViewModel SelectedValue
        {
            get
            {
                return this._selectedValue;
            }

            set
            {
                // The reference check avoids calling the service again when the view writes back
                // the value it already shows; assigning null would throw on the service call.
                if (!ReferenceEquals(this._selectedValue, value))
                {
                    this.SetProperty(ref this._selectedValue, value);
                    this._optionService.SelectValue(this._selectedValue.Model);
                }
            }
        }

        // This is used directly by the view.
        public ConfigurationValueViewModel FirstValue => this.Values.FirstOrDefault();

        // This is used directly by the view. Contains and encapsulates the value to display to the user.
        public ICollection<ConfigurationValueViewModel> Values { get; }

        // This is used directly by the view. This is called from the Reset command.
        public void ClearSelectedValue()
        {
            if (this._selectedValue != null)
            {
                // Selecting the already selected value again makes the service clear it, so this
                // toggles the selection off.
                this._optionService.SelectValue(this._selectedValue.Model); // This method will clear the value given because it is currently selected.
            }
        }

        // Helps conver a configuration string option into a displayable string.
        private string OptionToDisplayString(string option)
        {
            // Handled first and returned directly, so the replacements below never touch this
            // name.
            if (option == "imuSource")
            {
                return Resources.IMUSource;
            }

            // Order matters: the range units are added before "Rate" and the short fragments are
            // replaced, and later replacements run on the already substituted text, e.g. "ran"
            // also matches inside earlier results.
            option = option.Replace("gRange", "gRange (mv)");
            option = option.Replace("oRange", "oRange (dps)");
            option = option.Replace("cRange", "cRange (g)");
            option = option.Replace("Rate", Resources.RateHz);
            option = option.Replace("width", Resources.WidthHz);
            option = option.Replace("acc", Resources.ACC);
            option = option.Replace("gyro", Resources.GYRO);
            option = option.Replace("emg", Resources.EMG);
            option = option.Replace("ekg", Resources.EKG);
            option = option.Replace("push", Resources.Push);
            option = option.Replace("ran", Resources.Ran);
            option = option.Replace("ban", Resources.Ban);
            option = option.Replace("gain", Resources.Gain);
            option = option.Replace("correct", Resources.Correct);
            option = option.Replace("rmsWindow", Resources.RMSWindow);
            option = option.Replace("activeChannels", Resources.ActiveChannels);

            // Runs after the replacements, so the check sees the partly translated text; only a
            // name still starting with "or" gets the orient prefix.
            if (option.StartsWith("or"))
            {
                option = option.Replace("or", Resources.Orient);
            }
            else if (option == "ec" || option == "rld")
            {
                option = option.ToUpperInvariant();
            }

            // "signal" is tried before "sig" so the longer word is not split into a partial
            // replacement.
            if (option.Contains("signal"))
            {
                option = option.Replace("signal", Resources.Signal);
            }
            else if (option.Contains("sig"))
            {
                option = option.Replace("sig", Resources.Signal);
            }

            return option;
        }
        
        private void UpdateSelectedValueFromModel()
        {
            ConfigurationValueViewModel newValue = null;

            foreach (var value in this.Values)
            {
                // This fails if there are multiple values pointing to the same model value (e.g., 20 and 25 may be by default associated with the same value). No problem here.
                if (ReferenceEquals(value.Model, this._model.SelectedValue))
                {
                    newValue = value;
                    break;
                }
            }

            // The event is raised only on a real change, and the field is set directly so the
            // service is not called back for a change that came from the model.
            if (!ReferenceEquals(this._selectedValue, newValue))
            {
                this._selectedValue = newValue;
                this.RaisePropertyChanged(nameof(this.SelectedValue));
            }
        }

        private void OnConfigurationOptionModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this._model.SelectedValue))
            {
                this.UpdateSelectedValueFromModel();
            }
        }
    }
}
