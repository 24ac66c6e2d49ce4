/*
 * Shows a bool as the localized ON or OFF text, and turns that text back into a bool.
 */
using System;
using System.Windows;
using System.Windows.Data;


namespace PRILALIO.Controls.PSButtonsUI
{
    [ValueConversion(typeof(bool), typeof(string))]
    public class OnOffConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool val = (bool)value;
            if (val)
                return Converters.UITextLookupConverter.GetText("ScheduleAddOutput_ON");
            else
                return Converters.UITextLookupConverter.GetText("ScheduleAddOutput_OFF");
        }

        /// <summary>
        /// Only an exact match with the localized ON text gives true. The OFF text, any other
        /// string and null all give false.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter,System.Globalization.CultureInfo culture)
        {
            string val = (string)value;
            if (val == Converters.UITextLookupConverter.GetText("ScheduleAddOutput_ON"))
                return true;
            else
                return false;
        }
    }

}
