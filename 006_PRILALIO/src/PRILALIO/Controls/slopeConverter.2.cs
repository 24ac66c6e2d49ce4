/*
 * Maps between the text of a slope choice and its index for a WPF binding. Convert matches the
 * full item text, including its RadComboBoxItem type prefix, against four slopes from 6 to 15
 * dB/Oct and returns 0 to 3, and ConvertBack turns an index back into that same text. Anything
 * unmatched falls back to 15 dB/Oct.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace PRILALIO.Controls
{
    [ValueConversion(typeof(string), typeof(int))]
    public class slopeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The direct cast throws InvalidCastException when the bound value is not a string; a
            // null string gets through and ends in the fallback branch.
            string slope = (string)value;//获取传入的文本

            if (slope == "Telerik.Windows.Controls.RadComboBoxItem: 6 dB/Oct")
            {
                return 0;
            }   
            else if (slope == "Telerik.Windows.Controls.RadComboBoxItem: 9 dB/Oct")
            {
                return 1;
            }
            else if (slope == "Telerik.Windows.Controls.RadComboBoxItem: 12 dB/Oct")
            {
                return 2;
            }
            else if (slope == "Telerik.Windows.Controls.RadComboBoxItem: 15 dB/Oct")
            {
                return 3;
            }
            else
            {
               // Unknown text, null included, gives 3, the same index as 15 dB/Oct, so a round
               // trip rewrites it as the 15 dB/Oct text.
               return 3;
            }        

           
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing throws if value is null or not a boxed int.
            int selected_item = (int)value;
            if (selected_item==0)
            {
                return "Telerik.Windows.Controls.RadComboBoxItem: 6 dB/Oct";
            }
            else if (selected_item == 1)
            {
                return "Telerik.Windows.Controls.RadComboBoxItem: 9 dB/Oct";
            }
            else if (selected_item == 2)
            {
                return "Telerik.Windows.Controls.RadComboBoxItem: 12 dB/Oct";
            }
            else if (selected_item == 3)
            {
                return "Telerik.Windows.Controls.RadComboBoxItem: 15 dB/Oct";
            }
            else
            {
                return "Telerik.Windows.Controls.RadComboBoxItem: 15 dB/Oct";
            }
        }
    }
}
