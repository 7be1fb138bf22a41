using System;
using System.Windows.Data;

namespace IxdaVik.Converters.DynamicResourceBinding
{
    /// <summary>
    /// Allows multiple bindings to be used generically.
    /// </summary>
    public class InlineMultiConverter : IMultiValueConverter
    {

        #region Constructor

        /// <summary>
        /// convert is required and throws ArgumentNullException when null. convertBack is optional.
        /// </summary>
        public InlineMultiConverter(
            ConvertDelegate convert,
            ConvertBackDelegate? convertBack = null)
        {
            _convert = convert ?? throw new ArgumentNullException(nameof(convert));
            _convertBack = convertBack;
        }

        #endregion

        /// <summary>
        /// Holds the value of the inline delegate.
        /// </summary>
        private ConvertDelegate _convert { get; }

        /// <summary>
        /// Holds the value of the inline delegate.
        /// </summary>
        private ConvertBackDelegate? _convertBack { get; }

        /// <summary>
        /// Delegate used by the IMultiValueConverter.Convert.
        /// </summary>
        /// <returns>Value returned by the IMultiValueConverter.Convert method</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // All arguments pass through unchanged. values arrives in the order of the
            // MultiBinding's child bindings.
            return _convert(values, targetType, parameter, culture);
        }

        /// <summary>
        /// Delegate for the IMultiValueConverter.ConvertBack method
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Without a convertBack delegate, any push of a value back through a two-way binding
            // throws here.
            if (_convertBack is null)
            {
                throw new NotImplementedException();
            }

            return _convertBack(value, targetTypes, parameter, culture);
        }

        /// <summary>
        /// The returned array is mapped back onto the child bindings in order.
        /// </summary>
        public delegate object[] ConvertBackDelegate(
            object value,
            Type[] targetTypes,
            object parameter,
            System.Globalization.CultureInfo culture);

        public delegate object ConvertDelegate(
            object[] values,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture);
    }
}
