/*
 * Turns a boolean sync state into a WPF Visibility, and the converter parameter picks which side
 * shows: with "synced" the element is visible only when the value is true, with any other
 * parameter only when it is false.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;

namespace PRILALIO.Converters
{
    class IsSyncedVisibilityConverter : IValueConverter
    {

        #region IValueConverterMembers

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // A null or non-boolean value makes this cast throw.
            bool IsSynced = (bool)value;
            string param = (string)parameter;
            if (IsSynced)
            {
                if (param == "synced")
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
            else
            {
                if (param == "synced")
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
            

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back yields null, so the binding works one way only.
            return null;
        }

        #endregion
    }
}
