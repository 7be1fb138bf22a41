/*
 * A one-way WPF value converter that maps a boolean to an opacity: true gives 1.0, false gives
 * 0.6, and null or any non-boolean input falls back to 1.0.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Plot_and_Store.View.UserControls.MainViewTab.PlotConfiguration
{
    internal class BooleanToOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                bool visible = (bool)value;
                return visible ? 1.0 : 0.6;
            }

            return 1.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back is unsupported, so any binding using this converter must be one-way.
            throw new NotSupportedException();
        }
    }
}
