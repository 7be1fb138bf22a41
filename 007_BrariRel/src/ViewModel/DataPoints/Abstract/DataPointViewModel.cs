/*
 * Wraps a DataPointModel as editable name, input and output text that is validated and written
 * back to the model only when SaveChanges is called. The constructor copies the model's values
 * into string fields and validates all three at once. The value getters show a rounded number when
 * the text parses and the raw text when it doesn't. The value setters raise change notices for the
 * dependent InOutMappingDisplay and HasValidationError properties. ResetChanges reloads the values
 * from the model, and subclasses override the virtual messages to change the wording of errors.
 */
using Evrelix.CalibrationModule.Properties;
using BrariRel.Model;
using BrariRel.Utility;
using System;

namespace BrariRel.ViewModel.DataPoints.Abstract
{
    internal abstract class DataPointViewModel : IxdaVik.BaseClasses.ValidateUserInputBase
    {
        public const int ROUNDED_DECIMAL_PLACES = 3; // Needed to display commonly used values such as 2.5

        private string _name;
        private string _inputValue;
        private string _outputValue;
        private string _outputUnit;

        /// <summary>
        /// These messages are virtual so a subclass can change the wording of an error while the
        /// rules in ValidateProperty stay the same.
        /// </summary>
        protected virtual string EmptyNameErrorMessage { get; } = Resources.FieldCannotBeBlank;
        protected virtual string NonDoubleInputValue { get; } = Resources.PleaseEnterADecimalValue;
        protected virtual string NonDoubleOutputValue { get; } = Resources.PleaseEnterADecimalValue;

        /// <summary>
        /// OutputUnit isn't set here, so it stays null until assigned, and the mapping display then
        /// shows the output number with no unit after it.
        /// </summary>
        public DataPointViewModel(DataPointModel model, string inputUnit)
        {
            Model = model;

            _name = Model.Name;
            _inputValue = Model.InputValue.ToString();
            InputUnit = inputUnit;
            _outputValue = Model.OutputValue.ToString();

            // Validation runs as soon as the fields are filled, so bad values already stored in
            // the model show as errors immediately.
            CheckForErrors(nameof(Name), nameof(InputValue), nameof(OutputValue));
        }

        internal DataPointModel Model { get; }

        public string Name
        {
            get => _name;
            set
            {
                SetProperty(ref _name, value.Trim());
                RaisePropertyChanged(nameof(Name));
            }
        }

        public string InputValue
        {
            // Text that parses is shown rounded, so "2.50000" displays as "2.5". Text that doesn't
            // parse is returned unchanged so the user can see and correct it.
            get => double.TryParse(_inputValue, out var value)
                ? DoubleExtensions.Round(value, ROUNDED_DECIMAL_PLACES).ToString()
                : _inputValue;

            set
            {
                // Notices are raised only when the trimmed text actually changed, and they also
                // refresh the display and error state that depend on the input.
                if (SetProperty(ref _inputValue, value.Trim()))
                {
                    RaisePropertyChanged(nameof(InOutMappingDisplay));
                    RaisePropertyChanged(nameof(HasValidationError));
                    RaisePropertyChanged(nameof(InputValue));
                }
            }
        }

        public string InputUnit { get; }

        public string OutputValue
        {
            get => double.TryParse(_outputValue, out var value)
                ? DoubleExtensions.Round(value, ROUNDED_DECIMAL_PLACES).ToString()
                : _outputValue;

            set
            {
                // Unlike the input and name, the output text is stored without trimming.
                if (SetProperty(ref _outputValue, value))
                {
                    RaisePropertyChanged(nameof(InOutMappingDisplay));
                    RaisePropertyChanged(nameof(HasValidationError));
                    RaisePropertyChanged(nameof(OutputValue));
                }
            }
        }

        public string OutputUnit
        {
            get => _outputUnit;
            set
            {
                if (SetProperty(ref _outputUnit, value))
                {
                    RaisePropertyChanged(nameof(InOutMappingDisplay));
                    RaisePropertyChanged(nameof(HasValidationError));
                }
            }
        }

        public string InOutMappingDisplay
        {
            get
            {
                // A side that fails validation or parsing shows "?". For example, input "2.5" with
                // unit "mV" and output "abc" gives "(2.5 mV, ?)".
                var input = GetInOutMappingString(nameof(InputValue), InputValue, InputUnit);
                var output = GetInOutMappingString(nameof(OutputValue), OutputValue, OutputUnit);

                return $"({input}, {output})";
            }
        }

        private string GetInOutMappingString(string propertyName, string propertyValue, string unitRepresentation)
        {
            string inputDisplay = "?";

            // The property must pass its rule, which returns an empty string when valid, and its
            // text must also parse as a double.
            if (ValidateProperty(propertyName) == "" && double.TryParse(propertyValue, out var value))
            {
                inputDisplay = $"{value} {unitRepresentation}";
            }

            return inputDisplay;
        }

        public void SaveChanges()
        {
            // Parses the displayed, already rounded text, so the model receives the three-place
            // value. Both values must be numeric text, which is what validation checks.
            Model.Name = Name; // Update name in db
            Model.InputValue = double.Parse(InputValue);
            Model.OutputValue = double.Parse(OutputValue);
        }

        public void ResetChanges()
        {
            // Only the two values are restored from the model, and the edited Name is left as it
            // is.
            InputValue = Model.InputValue.ToString();
            OutputValue = Model.OutputValue.ToString();
        }

        /// <summary>
        /// Writes zero straight to the model's input while the view-model's InputValue text keeps
        /// its old value.
        /// </summary>
        public void SetInputToZero()
        {
            Model.Name = Name; // Update name in db
            Model.InputValue = 0;
            Model.OutputValue = double.Parse(OutputValue);
        }

        /// <summary>
        /// Re-runs all three rules on every read instead of relying on any stored error state.
        /// </summary>
        public bool HasValidationError => !string.IsNullOrEmpty(ValidateProperty(nameof(Name)))
                                         || !string.IsNullOrEmpty(ValidateProperty(nameof(InputValue)))
                                         || !string.IsNullOrEmpty(ValidateProperty(nameof(OutputValue)));

        /// <summary>
        /// Returns an empty string for a valid value and a message otherwise. Property names not
        /// listed here are always valid.
        /// </summary>
        protected override string ValidateProperty(string? propertyName)
        {
            return propertyName switch
            {
                nameof(Name) => _rules.IsEmptyInput(Name) ? EmptyNameErrorMessage : "",
                nameof(InputValue) => !_rules.IsDoubleType(InputValue) ? NonDoubleInputValue : "",
                nameof(OutputValue) => !_rules.IsDoubleType(OutputValue) ? NonDoubleOutputValue : "",
                _ => "",
            };
        }
    }
}
