using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Plotter.View.Converters;

/// <summary>
/// Represents the converter component that converts the big number units text margin.
/// </summary>
[ValueConversion(typeof(double), typeof(Thickness))]
internal class BigNumberUnitTextMarginConverter : IValueConverter
{
    /// <summary>
    /// The text margin to font size conversion value.
    /// </summary>
    private readonly double conversionValue = 0.25;

    /// <summary>
    /// Converts a source value to a target value.
    /// </summary>
    /// <param name="value">The source value to be to converted.</param>
    /// <param name="targetType">The target type.</param>
    /// <param name="parameter">The parameter to help the conversion.</param>
    /// <param name="culture">The culture with which the conversion should take place.</param>
    /// <returns>A value with the converted text margin for the big number units.</returns>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The cast throws if the bound value is not a boxed double.
        var fontSize = (double)value;

        // Create and return a new Thickness whose bottom text margin corresponds to the value of the actual font size times the
        // conversion factor.
        return new Thickness(0.0, 0.0, 0.0, fontSize * this.conversionValue);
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
        // Only Bottom is used, so the left, top and right margins are ignored. A bottom of 10
        // gives a font size of 40.
        var margin = (Thickness)value;
        
        // Return a number representing the font size according proportionally with the given bottom margin.
        return margin.Bottom / this.conversionValue;
    }
}
