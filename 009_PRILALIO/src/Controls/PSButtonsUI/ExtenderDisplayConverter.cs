/*
 * Shows an int as text for WPF bindings: 0 becomes an empty string and any other value becomes its
 * digits, for example 7 gives "7". The value must be a boxed int, and converting back returns
 * null.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace PRILALIO.Controls.PSButtonsUI
{
    [ValueConversion(typeof(int), typeof(String))]
    public class ExtenderDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            int iVal = (int)value;
            if (iVal == 0)
                return "";
            else
                return iVal.ToString();
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
