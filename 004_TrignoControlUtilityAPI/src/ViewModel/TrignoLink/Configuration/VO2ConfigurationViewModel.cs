/*
 * Edits a VO2 sensor's calibration volume, mask size, vent size, weight and custom-configuration
 * flag. Values are copied from the model at construction, edited through bindable properties, and
 * written back only on save-and-exit. Changing any of the first four shows a warning that saving
 * overwrites the device configuration. The weight text is validated through IDataErrorInfo, and
 * its errors gate the save command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using IxdaVik.BaseClasses;
using TrignoControlUtility_API.Model;
using TrignoControlUtility_API.Model.TrignoLink.Sensors;
using TrignoControlUtility_API.Properties;

namespace TrignoControlUtility_API.ViewModel.TrignoLink.Configuration
{
    internal class VO2ConfigurationViewModel : LinkConfigurationViewModelBase, IDataErrorInfo
    {
        #region Nested Types

        /// <summary>
        /// Adapts the validation base class to this view model by forwarding each property check to
        /// a supplied function.
        /// </summary>
        private class Validator : ValidateUserInputBase
        {
            private readonly Func<string, string> _validateProperty;

            public Validator(Func<string, string> validateProperty)
            {
                _validateProperty = validateProperty;
            }
            
            protected override string ValidateProperty(string propertyName)
            {
                return _validateProperty(propertyName);
            }
        }

        #endregion


        #region Properties
        /// <summary>
        /// Both IDataErrorInfo members delegate to the validator, whose per-property checks come
        /// from ValidateProperty.
        /// </summary>
        public string Error { get { return _validator.Error; } }
        public string this[string columnName] { get { return _validator[columnName]; } }

        public string SelectedCalibrationVolume
        {
            get { return _selectedCalibrationVolume; }
            set 
            {
                // SetProperty's result limits the warning to real value changes.
                if(SetProperty(ref _selectedCalibrationVolume, value))
                {
                    ShowWarningMessage = true;
                }
            }
        }
        public IEnumerable<string> CalibrationVolumes
        {
            get { return _model.CalibrationVolumes; }
        }

        public string SelectedMaskSize
        {
            get { return _selectedMaskSize; }
            set 
            {
                if (SetProperty(ref _selectedMaskSize, value))
                {
                    ShowWarningMessage = true;
                }
            }
        }
        public IEnumerable<string> MaskSizes
        {
            get { return _model.MaskSizes; }
        }

        public string SelectedVentSize
        {
            get { return _selectedVentSize; }
            set 
            {
                if (SetProperty(ref _selectedVentSize, value))
                {
                    ShowWarningMessage = true;
                }
            }
        }

        public string Weight
        {
            get { return _weight; }
            set 
            {
                if (SetProperty(ref _weight, value))
                {
                    ShowWarningMessage = true;
                }
            }
        }
        public IEnumerable<string> VentSizes
        {
            get { return _model.VentSizes; }
        }

        /// <summary>
        /// Unlike the other fields, changing this flag does not show the warning.
        /// </summary>
        public bool UseCustomConfiguration
        {
            get { return _useCustomConfiguration; }
            set { SetProperty(ref _useCustomConfiguration, value); }
        }

        public bool ShowWarningMessage
        {
            get { return _showWarningMessage; }
            private set { SetProperty(ref _showWarningMessage, value); }
        }

        public string WarningMessage { get; } = "These changes will overwrite the configuration currently saved on this device. Recalibration will be required before running a data collection.";
        
        #endregion


        #region Construction

        private readonly Validator _validator;
        private readonly VO2SensorModel _model;
        private string _selectedCalibrationVolume;
        private string _selectedMaskSize;
        private string _selectedVentSize;
        private string _weight;
        private bool _useCustomConfiguration;
        private bool _showWarningMessage;

        public VO2ConfigurationViewModel(IApplicationStateModel applicationState, VO2SensorModel model)
            : base(applicationState, model)
        {
            _validator = new Validator(ValidateProperty);
            // Error changes re-run save-command validation, so the save button follows the
            // validation state.
            _validator.ErrorsChanged += OnValidationErrorsChanged;

            _model = model;
            SelectedCalibrationVolume = _model.SelectedCalibrationVolume;
            SelectedMaskSize = _model.SelectedMaskSize;
            SelectedVentSize = _model.SelectedVentSize;
            Weight = _model.Weight.ToString();
            // Assigned to the field directly, so no change notification is raised while loading.
            _useCustomConfiguration = _model.UseCustomConfiguration;
            // The setters above can set the warning while the initial values load; clearing it
            // here keeps it hidden until the user edits something.
            _showWarningMessage = false;
        }

        #endregion


        #region Validation

        private string ValidateProperty(string propertyName)
        {
            switch(propertyName)
            {
                case nameof(Weight):
                    // Example: null or " " gives FieldCannotBeEmpty, "abc" gives
                    // NotAValidFloatValue, and "72" gives no error. Other property names always
                    // return an empty string, which means valid.
                    if(IsEmpty(Weight))
                    {
                        return Resources.FieldCannotBeEmpty;
                    }
                    else if(!IsFloat(Weight))
                    {
                        return Resources.NotAValidFloatValue;
                    }
                    break;
            }
            
            return "";
        }

        private void OnValidationErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            RunSaveCommandValidation();
        }


        private static bool IsFloat(string value)
        {
            float parsed;
            // Parsing uses the current culture, like the re-parse in SaveChanges, so a value that
            // validates also saves.
            return float.TryParse(value, out parsed);
        }

        private static bool IsEmpty(string value)
        {
            if(value == null)
            {
                return true;
            }

            // Whitespace-only text counts as empty.
            return (value.Trim().Length == 0);
        }

        #endregion


        #region Methods

        protected override bool CanSaveChanges()
        {
            // Save is allowed only while the validator reports no errors.
            return !_validator.HasErrors;
        }

        protected override void SaveChanges()
        {
            float weight;
            // The weight is parsed before any field is written, so a failed parse leaves the model
            // unchanged.
            if(!float.TryParse(Weight, out weight))
            {
                throw new Exception($"Could not save '{nameof(Weight)}'. Validated field could not be parsed as float.");
            }

            _model.SelectedCalibrationVolume = SelectedCalibrationVolume;
            _model.SelectedMaskSize = SelectedMaskSize;
            _model.SelectedVentSize = SelectedVentSize;
            // The model stores the parsed number, not the text.
            _model.Weight = weight;
            _model.UseCustomConfiguration = UseCustomConfiguration;
        }

        #endregion
    }
}
