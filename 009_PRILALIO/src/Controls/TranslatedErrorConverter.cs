/*
 * Turns an error string into display text by looking up a translation tag with
 * UITextLookupConverter.GetText. A string containing a pipe is read as a tag and a detail: only
 * the tag is translated, and the detail is appended after " - ". ConvertBack returns null, so
 * conversion is one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PRILALIO.Controls
{
    /// <summary>
    /// Used to convert errors.  This typically involves converting Translation Tags into language-specific error text.
    /// </summary>
    [ValueConversion(typeof(string), typeof(string))]
    public class TranslatedErrorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var original = value as string;

            // A null, empty or non-string value shows as empty text and is never looked up.
            if (string.IsNullOrEmpty(original)) return "";

            if (original.Contains("|"))
            {
                try
                {
                    var parts = original.Split('|');
                    // For example, "TAG|port 3" becomes GetText("TAG") + " - port 3"; any text
                    // after a second pipe is dropped.
                    var result = Converters.UITextLookupConverter.GetText(parts[0]) + " - " + parts[1];

                    return result;
                }
                catch
                {
                    // If the split lookup throws, the whole unsplit string is looked up instead.
                    return Converters.UITextLookupConverter.GetText(original);
                }
            }
            else
            {
                return Converters.UITextLookupConverter.GetText(original);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
