/*
 * Turns a bool into a Visibility for WPF bindings: true shows and false collapses, and the
 * converter parameter "reverse" swaps the two. The value must be a non-null bool and the parameter
 * a string or null; converting back returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PRILALIO.Converters
{
    class IsEN54VisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var isTrue = (bool)value;
            String result = (String)parameter;

            if (isTrue)
            {
                if (result == "reverse")
                    return System.Windows.Visibility.Collapsed;
                else
                    return System.Windows.Visibility.Visible;
            }
            else
            {
                if (result == "reverse")
                    return System.Windows.Visibility.Visible;
                else
                    return System.Windows.Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

}
