/*
 * Converts a boolean to Visible when it is true and to Collapsed when it is false, for one-way
 * XAML bindings.
 */
using System;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows;

namespace PRILALIO.SystemControl.Controls
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class TrueFalseVisibilityConverter : IValueConverter
    {
        #region IValueConverterMembers

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-boolean value makes this cast throw.
            bool IsReadOnly = (bool)value;
            if (IsReadOnly == true)
                return Visibility.Visible;
            else
                return Visibility.Collapsed;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        #endregion
    }   
}
