/*
 * Edits an instruction period's text and length as strings. The constructor copies them from the
 * model, and SaveChanges parses the length and writes both back. Validation requires the text to
 * be non-empty and the length to be a positive integer.
 */
using Evrelix.CalibrationModule.Properties;
using BrariRel.Model;
using IxdaVik.BaseClasses;

namespace BrariRel.ViewModel.Instructions
{
    internal class InstructionPeriodSettingsViewModel : ValidateUserInputBase
    {
        private readonly InstructionPeriodSettingsModel _model;

        public InstructionPeriodSettingsViewModel(string name, string description, InstructionPeriodSettingsModel model)
        {
            _model = model;
            Name = name;
            Description = description;
            Text = _model.Text;
            Length = _model.Length.ToString();
        }

        public string Name { get; }
        public string Description { get; }

        public string Text { get; set; }
        public string Length { get; set; }

        public void SaveChanges()
        {
            _model.Text = Text;
            // int.Parse needs Length to have passed the positive-integer rule below.
            _model.Length = int.Parse(Length);
        }

        /// <summary>
        /// "7" passes, while "0", "-3" and "2.5" all fail.
        /// </summary>
        private bool IsPositiveInteger(string input)
        {
            return int.TryParse(input, out int value) && value > 0;
        }

        protected override string ValidateProperty(string? propertyName)
        {
            return propertyName switch
            {
                nameof(Text) => _rules.IsEmptyInput(Text) ? Resources.FieldCannotBeEmpty : "",
                nameof(Length) => IsPositiveInteger(Length) ? "" : Resources.PleaseEnterAPositiveIntegerValue,
                _ => ""
            };
        }
    }
}
