/*
 * Maps a TagType to a color string for WPF binding. System and Recorded get fixed hex colors, and
 * any other type or non-TagType value gets "Transparent". It converts one way only, and
 * ConvertBack throws.
 */
using FileReader.Other.Tags;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Plot_and_Store.ViewModel.Tags;
internal class TagTypeToColorConverter : IValueConverter {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
        // Convert the enum to a color
        if(value is TagType type)
            return type switch {
                TagType.System => "#98AABF",
                TagType.Recorded => "#006199",
                _ => "Transparent",
            };

        return "Transparent";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
