/*
 * Converts a bandwidth count into a pixel length on a 598-wide strip split evenly into
 * Singleton.Instance.NumberOfSlots slots.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using TrignoControlUtility_API.Utility;

namespace TrignoControlUtility_API.View.TrignoRf.Converters
{
    /// <summary>
    /// Converts bandwidth, sensor width and number of slots into the size of the element.
    /// </summary>
    internal class BandwidthToElementSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int bandwidth = System.Convert.ToInt32(value);
            double pixelsToRemove = (parameter == null) ? 0 : 1;
            double pointsWidth = 598;
            // Any non-null converter parameter trims one pixel; for example, bandwidth 2 with 23
            // slots gives 2 * 26 = 52, or 51 with a parameter.
            return bandwidth * (pointsWidth / Singleton.Instance.NumberOfSlots) - pixelsToRemove;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new NotImplementedException();
        }
    }
}
