/*
 * Maps a GeneralFieldViewModel.FieldType value to a constant string for one-way WPF bindings. Each
 * recognised case, Boolean, Dropdown or String, returns its own fixed literal. Anything else,
 * whether another FieldType member, a value of a different type or null, yields
 * DependencyProperty.UnsetValue. No state is read between calls, so one instance can serve any
 * number of bindings.
 */
using System;
using System.Windows;

namespace IxdaVik.Converters
{
    public class EnumToIconConverter : System.Windows.Data.IValueConverter
    {
        private System.Windows.ResourceDictionary myResourceDictionary = new System.Windows.ResourceDictionary();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Each branch repeats the type test before casting, so a boxed value of any other
            // type, or null, fails every test instead of throwing an InvalidCastException. The
            // three branches are checked in order and the first match returns.
            if (value is BaseClasses.GeneralFieldViewModel.FieldType &&
                (BaseClasses.GeneralFieldViewModel.FieldType)value ==
                BaseClasses.GeneralFieldViewModel.FieldType.Boolean)
            {
                return
                    "M5 5.5H7.77778V8H5V5.5ZM8.88889 1H8.33333V0H7.22222V1H2.77778V0H1.66667V1H1.11111C0.5 1 0 1.45 0 2V9C0 9.55 0.5 10 1.11111 10H8.88889C9.5 10 10 9.55 10 9V2C10 1.45 9.5 1 8.88889 1ZM8.88889 2V3H1.11111V2H8.88889ZM1.11111 9V4H8.88889V9H1.11111Z";

            }
            else if (value is BaseClasses.GeneralFieldViewModel.FieldType &&
                     (BaseClasses.GeneralFieldViewModel.FieldType)value ==
                     BaseClasses.GeneralFieldViewModel.FieldType.Dropdown)
            {
                return
                    "M2 1H8C8.55229 1 9 1.44772 9 2V8C9 8.55229 8.55229 9 8 9H2C1.44772 9 1 8.55229 1 8V2C1 1.44772 1.44772 1 2 1ZM0 2C0 0.89543 0.895431 0 2 0H8C9.10457 0 10 0.895431 10 2V8C10 9.10457 9.10457 10 8 10H2C0.89543 10 0 9.10457 0 8V2ZM5.00554 7C5.12503 7 5.23964 6.9588 5.32415 6.88547L7.8735 4.67255C7.95559 4.59878 8.00101 4.49996 7.99998 4.3974C7.99896 4.29483 7.95156 4.19672 7.86801 4.12419C7.78445 4.05166 7.67142 4.01052 7.55326 4.00963C7.4351 4.00874 7.32127 4.04817 7.23627 4.11942L5.00554 6.05577L2.7748 4.11942C2.73323 4.08206 2.6835 4.05226 2.62852 4.03176C2.57354 4.01126 2.51441 4.00047 2.45457 4.00001C2.39473 3.99956 2.33539 4.00946 2.28001 4.02913C2.22462 4.0488 2.17431 4.07785 2.13199 4.11457C2.08968 4.1513 2.05622 4.19498 2.03356 4.24305C2.0109 4.29113 1.9995 4.34264 2.00002 4.39458C2.00054 4.44652 2.01297 4.49785 2.03659 4.54558C2.06021 4.5933 2.09454 4.63647 2.13758 4.67255L4.68693 6.88547C4.77144 6.9588 4.88604 7 5.00554 7Z";

            }
            else if (value is BaseClasses.GeneralFieldViewModel.FieldType &&
                     (BaseClasses.GeneralFieldViewModel.FieldType)value ==
                     BaseClasses.GeneralFieldViewModel.FieldType.String)
            {
                return
                    "M7.25889 0H2.74111C2.24889 0 1.82444 0 1.48444 0.0408471C1.12056 0.084683 0.771667 0.183812 0.488333 0.437861C0.205 0.691412 0.0944445 1.00474 0.0455556 1.33102C0 1.63588 0 2.01645 0 2.4578V2.9639C0 3.09602 0.0585316 3.22272 0.162718 3.31614C0.266905 3.40956 0.408213 3.46204 0.555556 3.46204C0.702898 3.46204 0.844206 3.40956 0.948393 3.31614C1.05258 3.22272 1.11111 3.09602 1.11111 2.9639V2.49068C1.11111 2.00699 1.11222 1.69366 1.14667 1.46402C1.17944 1.24783 1.23167 1.18008 1.27389 1.14222C1.31611 1.10437 1.39167 1.05754 1.63278 1.02815C1.88944 0.997267 2.23833 0.99627 2.77778 0.99627H4.44444V9.46453H2.22222C1.97507 9.46453 1.77471 9.66488 1.77471 9.91203C1.77471 10.1592 1.97507 10.3595 2.22222 10.3595H7.77777C8.02492 10.3595 8.22528 10.1592 8.22528 9.91203C8.22528 9.66488 8.02492 9.46453 7.77777 9.46453H5.55556V0.99627H7.22222C7.76167 0.99627 8.11111 0.997267 8.36722 1.02815C8.60833 1.05754 8.68389 1.10437 8.72611 1.14222C8.76833 1.18008 8.82056 1.24783 8.85333 1.46402C8.88778 1.69416 8.88889 2.00699 8.88889 2.49068V2.9639C8.88889 3.09602 8.94742 3.22272 9.05161 3.31614C9.15579 3.40956 9.2971 3.46204 9.44444 3.46204C9.59179 3.46204 9.7331 3.40956 9.83728 3.31614C9.94147 3.22272 10 3.09602 10 2.9639V2.4578C10 2.01645 10 1.63588 9.95444 1.33102C9.90556 1.00474 9.795 0.69191 9.51167 0.437861C9.22889 0.183812 8.87944 0.084683 8.51556 0.0408471C8.17556 0 7.75111 0 7.25889 0Z";

            }

            // UnsetValue tells the WPF binding engine that the converter produced no value, so the
            // binding falls back to its FallbackValue or the property default rather than
            // receiving null.
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way conversion is supported, so any binding that writes back through this
            // converter throws here.
            throw new NotSupportedException();
        }
    }
}
