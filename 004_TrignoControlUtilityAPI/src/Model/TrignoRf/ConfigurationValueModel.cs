/*
 * Represents one selectable configuration value. It has a fixed string, a blocked flag, a
 * three-state selection and a list of the values it blocks, and both flags raise change
 * notifications.
 */
using IxdaVik.BaseClasses;
using System.Collections.Generic;

namespace TrignoControlUtility_API.Model.TrignoRf
{
    internal class ConfigurationValueModel : PropertyChangedBase
    {
        private List<ConfigurationValueModel> _blockedValues;
        private bool _isBlocked;
        /// <summary>
        /// Null means undetermined; ConfigurationOptionModel sets it to null when its selection is
        /// cleared.
        /// </summary>
        private bool? _isSelected;

        public ConfigurationValueModel(string value)
        {
            _blockedValues = new List<ConfigurationValueModel>();
            _isBlocked = false;
            _isSelected = null;
            Value = value;
        }

        public ICollection<ConfigurationValueModel> BlockedValues
        {
            get
            { 
                // Returns a fresh copy on each call, so adding to the result leaves this value
                // unchanged; AddBlockedValue is the only way to extend the list.
                List<ConfigurationValueModel> blockedValuesCopy = new List<ConfigurationValueModel>();
                foreach (ConfigurationValueModel value in _blockedValues)
                {
                    blockedValuesCopy.Add(value);
                }
                return blockedValuesCopy;
            }
        }

        public bool IsBlocked
        {
            get => _isBlocked;
            set => SetProperty(ref _isBlocked, value);
        }

        public bool? IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public string Value { get; }

        public void AddBlockedValue(ConfigurationValueModel blockedValue)
        {
            _blockedValues.Add(blockedValue);
        }
    }
}
