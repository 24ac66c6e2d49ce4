/*
 * Maps between the display text of slope combo-box items, of the form
 * "Telerik.Windows.Controls.RadComboBoxItem: N dB/Oct", and integer indices 0 to 3 for WPF data
 * binding. Convert turns the text into an index, and ConvertBack turns an index back into the
 * text.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace PRILALIO.Controls
{
    [ValueConversion(typeof(string), typeof(int))]
    public class slopeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
    CultureInfo culture)
        {
            // A non-string value throws InvalidCastException here, while null passes through and
            // falls to the default case.
            string str = (string)value;

            switch (str)
            {

                case "Telerik.Windows.Controls.RadComboBoxItem: 6 dB/Oct":
                    return 0;
                case "Telerik.Windows.Controls.RadComboBoxItem: 9 dB/Oct":
                    return 1;
                case "Telerik.Windows.Controls.RadComboBoxItem: 12 dB/Oct":
                    return 2;
                case "Telerik.Windows.Controls.RadComboBoxItem: 15 dB/Oct":
                    return 3;
                // Unrecognised text, including null, gives 3, the same index as 15 dB/Oct.
                default:
                    return 3;
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // Unboxing needs a boxed int, and any other type throws here.
            int mdl = (int)value;

            switch (mdl)
            {
                case 0:
                    return "Telerik.Windows.Controls.RadComboBoxItem: 6 dB/Oct";
                case 1:
                    return "Telerik.Windows.Controls.RadComboBoxItem: 9 dB/Oct";
                case 2:
                    return "Telerik.Windows.Controls.RadComboBoxItem: 12 dB/Oct";
                case 3:
                    return "Telerik.Windows.Controls.RadComboBoxItem: 15 dB/Oct";
                // Out-of-range indices such as -1 or 4 come back as the 15 dB/Oct text.
                default:
                    return "Telerik.Windows.Controls.RadComboBoxItem: 15 dB/Oct";
            }
        }
    }
}
