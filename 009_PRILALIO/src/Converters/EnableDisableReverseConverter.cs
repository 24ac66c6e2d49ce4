/*
 * Inverts a boolean in both directions, so a binding can enable one control while another is
 * disabled. For example, true becomes false and false becomes true.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using PRILALIO;


namespace PRILALIO.Converters
{
    [ValueConversion(typeof(Boolean), typeof(Boolean))]
    public class EnableDisableReverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
         CultureInfo culture)
        {
            // Unboxing requires a real bool. A null value or another type throws instead of
            // returning a default.
            bool isEnabled = (bool)value;
            if (isEnabled)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isEnabled = (bool)value;
            if (isEnabled)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
