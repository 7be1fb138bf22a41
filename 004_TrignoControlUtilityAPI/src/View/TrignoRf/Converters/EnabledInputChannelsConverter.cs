using System;
using System.Globalization;
using System.Windows.Data;
using TrignoControlUtility_API.Bridge.TrignoRf.AnalogInput;

namespace TrignoControlUtility_API.View.TrignoRf.Converters
{
    /// <summary>
    /// Converter to get the Radio button for the currently selected mode setting
    /// </summary>
    public class EnabledInputChannelsConverter : IValueConverter
    {
        /// <summary>
        /// Holds the last button value that matched the current mode, so ConvertBack can hand it
        /// back when a button is unchecked.
        /// </summary>
        private EnabledAnalogInChannels selected;
        /// <summary>
        /// Returns if the mode setting is the same as the current set mode
        /// </summary>
        /// <param name="value">Mode setting</param>
        /// <param name="parameter">Current set mode</param>
        /// <returns>Returns if they are the same</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            EnabledAnalogInChannels buttonValue = (EnabledAnalogInChannels)value;
            EnabledAnalogInChannels currentValue = (EnabledAnalogInChannels)parameter;
            var result = buttonValue == currentValue;
            // Only a matching button updates the remembered selection, so Convert must run for the
            // checked button before any unchecked one converts back.
            if (buttonValue == currentValue)
            {
                selected = buttonValue;
            }
            return result;
         }

        /// <summary>
        /// Returns the new mode setting if the radio button is checked
        /// </summary>
        /// <param name="value">If radio button is checked</param>
        /// <param name="parameter">The mode setting of the button</param>
        /// <returns>Returns the new mode setting</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value)
            {
                return (EnabledAnalogInChannels)parameter;
            }
            // An unchecked button returns the remembered mode instead of its own, so the bound
            // mode does not change when the radio group clears the old button.
            return selected;
        }
    }
}
