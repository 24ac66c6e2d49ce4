/*
 * Turns a bool into looked-up yes or no text for display; converting back always returns null, so
 * bindings can only use it one way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace PRILALIO.Converters
{
    [ValueConversion(typeof(bool), typeof(string))]
    public class YesNoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast needs a non-null boxed bool; anything else throws.
            bool tempStat = (bool)value;

            if (tempStat)
            {
                return UITextLookupConverter.GetText("Txt_Yes");
            }
            else
            {
                return UITextLookupConverter.GetText("Txt_No");
            }


        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
   }
}
