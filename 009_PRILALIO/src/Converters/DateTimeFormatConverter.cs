/*
 * Converts a DateTime to month/day/four-digit-year text for WPF bindings and parses such text
 * back, accepting one- or two-digit month and day.
 */
namespace PRILALIO.Converters
{
    using System;
    using System.Windows.Data;
    using System.Globalization;


    [ValueConversion(typeof(DateTime), typeof(String))]
    public class DateTimeFormatConverter : IValueConverter
    {

        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // The cast requires the bound value to be a boxed DateTime.
            DateTime dt = (DateTime)value;

            // For example, 7 March 2024 gives "03/07/2024"; "/" becomes the current culture's date
            // separator.
            return dt.ToString("MM/dd/yyyy");
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string strDate = (string)value;
            DateTime dtDate;
            // Parsing uses the same month/day/year order as Convert, so "03/07/2024" and "3/7/2024"
            // read back as 7 March; unparseable text returns null.
            if (DateTime.TryParseExact(strDate, "M/d/yyyy", CultureInfo.CurrentCulture, DateTimeStyles.None, out dtDate))
                return dtDate;
            else
                return null;
        }
    }
}
