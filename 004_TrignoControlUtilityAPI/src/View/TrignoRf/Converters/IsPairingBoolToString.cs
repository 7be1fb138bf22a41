using System;
using System.Globalization;
using System.Windows.Data;
using TrignoControlUtility_API.Properties;
using Enums = TrignoControlUtility_API.Utility.Enums;

namespace TrignoControlUtility_API.View.TrignoRf.Converters
{
    /// <summary>
    /// Converter to get the string to display for the add new sensor button on the sensor list control
    /// </summary>
    internal class IsPairingBoolToString : IValueConverter
    {
        /// <summary>
        /// Returns the string to display on the button for the Add New Sensor button
        /// </summary>
        /// <param name="value">If the state is pairing or not</param>
        /// <param name="parameter"></param>
        /// <returns>Returns the string to display</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be an ApplicationState; any state other than PAIRING shows the
            // add-sensor text.
            var isPairing = ((Enums.ApplicationState)value) == Enums.ApplicationState.PAIRING;
            string rtn = Resources.AddNewSensorRfSensorList;
            if (isPairing)
            {
                // While pairing, the same button cancels pairing instead of adding a sensor.
                rtn = Resources.Cancel;
            }
            return rtn;
        }

        /// <exception cref="NotImplementedException"></exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
