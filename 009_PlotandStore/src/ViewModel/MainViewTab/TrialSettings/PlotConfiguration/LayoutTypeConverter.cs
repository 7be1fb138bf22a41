/*
 * Lets several radio buttons share one string binding: a button is checked when the bound value
 * equals its converter parameter, and checking it writes that parameter back.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace Plot_and_Store.ViewModel.MainViewTab.TrialSettings.PlotConfiguration
{
    /// <summary>
    /// Allows multiple radio buttons to bind to the same value
    /// </summary>
    public class LayoutTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (string)parameter == (string)value;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unchecking returns Binding.DoNothing, so a button being cleared does not overwrite
            // the value just set by the newly checked one.
            return (bool)value ? parameter : Binding.DoNothing;
        }
    }
}
