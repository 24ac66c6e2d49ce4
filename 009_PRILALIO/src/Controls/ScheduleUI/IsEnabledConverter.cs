/*
 * Converts a boxed Guid into its string form for display. ConvertBack always returns null, so
 * bindings using it are one-way. A null or non-Guid value throws when cast.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using PRILALIO;

namespace PRILALIO.Controls.ScheduleUI
{
    [ValueConversion(typeof(bool), typeof(String))]
    public class IsEnabledConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter,
            CultureInfo culture)
        {
             return ((Guid)value).ToString();
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
