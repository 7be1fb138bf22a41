using System;
using System.Globalization;
using System.Windows.Data;

namespace Plotter.View.Converters;

/// <summary>
/// Represents the converter component that converts the big number units font size.
/// </summary>
[ValueConversion(typeof(double), typeof(double))]
internal class BigNumberUnitFontSizeConverter : IValueConverter
{
    /// <summary>
    /// Converts a source value to a target value.
    /// </summary>
    /// <param name="value">The source value to be to converted.</param>
    /// <param name="targetType">The target type.</param>
    /// <param name="parameter">The parameter to help the conversion.</param>
    /// <param name="culture">The culture with which the conversion should take place.</param>
    /// <returns>A value with the converted font size for the big number units.</returns>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The cast throws if the bound value is not a boxed double.
        var fontSize = (double)value;

        // Return a font size of 4 if the actual font size is 0, otherwise return a proportional to 
        // the actual font size according with the conversion rule.
        return fontSize == 0 ? 4.0 : fontSize * 0.16;
    }

    /// <summary>
    /// Converts back a target value to a source value.
    /// </summary>
    /// <param name="value">The target value be converted back.</param>
    /// <param name="targetType">The type resulting from the conversion back.</param>
    /// <param name="parameter">The parameter with which to enhance the conversion.</param>
    /// <param name="culture">The culture with which the conversion back should take place.</param>
    /// <returns>Returns a value with the font size.</returns>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Divides by 0.15. For example, 0.6 gives 4.0 and 4.0 gives about 26.7.
        return (double)value / 0.15;
    }
}
