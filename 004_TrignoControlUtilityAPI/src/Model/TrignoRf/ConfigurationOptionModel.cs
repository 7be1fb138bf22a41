/*
 * Holds one configuration option and its possible values. Values are kept unique by string and
 * placed in order as they are added. AddValue either reuses an existing value or inserts a new one
 * where ComesBefore puts it. SelectedValue marks each value as selected or deselected, and marks
 * them all undetermined on clearing. Visibility and clearability depend on how many values there
 * are, on blocked values and on whether the option name contains Rate.
 */
using IxdaVik.BaseClasses;
using System.Collections.Generic;
using System.Linq;
using TrignoControlUtility_API.Utility.TrignoRf;

namespace TrignoControlUtility_API.Model.TrignoRf
{
    internal class ConfigurationOptionModel : PropertyChangedBase
    {
        private readonly ConfigurationValueDisplayConverter _displayConverter;
        private readonly List<ConfigurationValueModel> _values;
        private ConfigurationValueModel _selectedValue;

        public ConfigurationOptionModel(string option)
        {
            _displayConverter = new ConfigurationValueDisplayConverter();
            _selectedValue = null;
            _values = new List<ConfigurationValueModel>();
            Option = option;
        }

        /// <summary>
        /// Clearing is offered when any value blocks others, or for any option whose name contains
        /// Rate.
        /// </summary>
        public virtual bool CanClear => HasBlockedValues || Option.Contains("Rate");

        public bool HasBlockedValues
        {
            get
            {
                foreach (ConfigurationValueModel value in Values)
                {
                    if (value.BlockedValues.Count > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// An option with a single value stays hidden unless its name contains Rate.
        /// </summary>
        public virtual bool IsVisible => Values.Count() > 1 || Option.Contains("Rate");

        public string Option { get; }

        public ConfigurationValueModel SelectedValue
        {
            get
            {
                // A visible option with exactly one value, which can only be a Rate option,
                // selects that value on the first read. The call goes through the setter, so it
                // also raises a change notification from inside the getter.
                if (_selectedValue == null && _values.Count == 1 && IsVisible)
                {
                    SelectedValue = _values.First();
                }
                return _selectedValue;
            }
            set
            {
                if (value == null)
                {
                    // Clearing sets every value's IsSelected to null rather than false.
                    foreach (ConfigurationValueModel valueModeindicator in Values)
                    {
                        valueModeindicator.IsSelected = null;
                    }
                }
                else 
                {
                    foreach (ConfigurationValueModel valueModeindicator in Values)
                    {
                        // Each value is compared to the chosen one with Equals; a chosen value
                        // that is not in the list leaves them all false.
                        valueModeindicator.IsSelected = valueModeindicator.Equals(value);
                    }
                }
                SetProperty(ref _selectedValue, value);
            } 
        }

        /// <summary>
        /// Returns a new array on each read, so callers cannot reorder or extend the internal list.
        /// </summary>
        public ConfigurationValueModel[] Values => _values.ToArray();

        public ConfigurationValueModel AddValue(string newValue)
        {
            ConfigurationValueModel configurationValue = null;
            // Matches by exact string, so adding the same string twice returns the first instance
            // and callers share it.
            foreach (ConfigurationValueModel value in _values)
            {
                if (value.Value == newValue)
                {
                    configurationValue = value;
                    break;
                }
            }

            if (configurationValue == null)
            {
                configurationValue = new ConfigurationValueModel(newValue);
                InsertInOrder(_values, configurationValue);
            }
            return configurationValue;
        }

        private bool ComesBefore(string insertValue, string comparingValue)
        {
            // Numbers compare by value first, so "100" sorts before "1000" and "50" sorts after
            // "10".
            if (float.TryParse(insertValue, out float insertFloat) && float.TryParse(comparingValue, out float comparingFloat))
            {
                return insertFloat < comparingFloat;
            }

            // "none" and "default" values always come at the beginning
            if (insertValue == "none" || insertValue == "default")
            {
                // This returns true even when the existing value is also none or default, so the
                // newer of the two goes in front.
                return true;
            }
            if (comparingValue == "none" || comparingValue == "default")
            {
                return false;
            }

            // DC sensors always come very beginning of rates menu
            if (insertValue.StartsWith("DC") && IsDigit(comparingValue[0]))
            {
                return true;
            }
            if (comparingValue.StartsWith("DC") && IsDigit(insertValue[0]))
            {
                return false;
            }

            // DC10-20 should come after DC0-10
            if (insertValue.StartsWith("DC") && comparingValue.StartsWith("DC"))
            {
                // Example: "DC0-10" against "DC10-20" compares 10 with 20 and returns true. If
                // either part after the first dash is not a number, the display-string comparison
                // below decides.
                int insertIndex = insertValue.IndexOf('-');
                int comparingIndex = comparingValue.IndexOf('-');
                if (int.TryParse(insertValue.Substring(insertIndex + 1, insertValue.Length - (insertIndex + 1)), out int insertNumber))
                {
                    if (int.TryParse(comparingValue.Substring(comparingIndex + 1, comparingValue.Length - (comparingIndex + 1)), out int comparingNumber))
                    {
                        return insertNumber < comparingNumber;
                    }
                }
            }

            // Order a-b values by a then b values
            else if (insertValue.Contains('-') && comparingValue.Contains('-'))
            {
                // Example: "2-8" against "10-4" returns true because 2 < 10. "2-8" against "2-4"
                // ties on 2 and then returns false because 8 is not below 4.
                int insertIndex = insertValue.IndexOf('-');
                int comparingIndex = comparingValue.IndexOf('-');
                if (int.TryParse(insertValue.Substring(0, insertIndex), out int insertNumber))
                {
                    if (int.TryParse(comparingValue.Substring(0, comparingIndex), out int comparingNumber))
                    {
                        if (insertNumber != comparingNumber)
                        {
                            return insertNumber < comparingNumber;
                        }

                        if (int.TryParse(insertValue.Substring(insertIndex + 1, insertValue.Length - (insertIndex + 1)), out insertNumber))
                        {
                            if (int.TryParse(comparingValue.Substring(comparingIndex + 1, comparingValue.Length - (comparingIndex + 1)), out comparingNumber))
                            {
                                return insertNumber < comparingNumber;
                            }
                        }
                    }
                }
            }

            // Anything still undecided is ordered by the culture-sensitive CompareTo of the
            // display strings.
            insertValue = _displayConverter.GetDisplayString(insertValue);
            comparingValue = _displayConverter.GetDisplayString(comparingValue);
            return insertValue.CompareTo(comparingValue) < 0;
        }

        private void InsertInOrder(IList<ConfigurationValueModel> list, ConfigurationValueModel value)
        {
            int i = 0;
            int count = list.Count;
            // Stops at the first existing value that the new one comes before and inserts it
            // there, otherwise appends it. Example: adding "1259" to ["none", "1111", "2000"]
            // passes none and 1111, stops at 2000 and lands at index 2.
            for (; i < count && !ComesBefore(value.Value, list[i].Value); i++) ;
            list.Insert(i, value);
        }

        private bool IsDigit(char character)
        {
            // Accepts only the ASCII characters 0 to 9.
            if (character < '0' || character > '9')
            {
                return false;
            }
            return true;
        }
    }
}
