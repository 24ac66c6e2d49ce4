/*
 * Maps a wizard tab number to its localized help text. It turns integers 1 to 14 into
 * "Wizard_Step_N_help" keys and looks each one up through UITextLookupConverter.GetText. Any other
 * number produces an empty string. The conversion is one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;


namespace PRILALIO.Converters
{
    [ValueConversion(typeof(int), typeof(string))]
    public class TabIndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
         CultureInfo culture)
        {
            // The value must be a boxed int. Null or any other type throws when cast.
            int _TabIndex = (int)value;

            // Stays empty when no case matches, so 0, negative numbers or 15 and above show no
            // help text.
            string _Content = "";

            // For example, 3 looks up "Wizard_Step_3_help". GetText also turns a literal "\n" in
            // the stored text into a line break.
            switch (_TabIndex)
            {
                case 1:
                    _Content = PRILALIO.Converters.UITextLookupConverter.GetText("Wizard_Step_1_help");
                    break;
                case 2:
                    _Content = PRILALIO.Converters.UITextLookupConverter.GetText("Wizard_Step_2_help");
                    break;
                case 3:
                    _Content = PRILALIO.Converters.UITextLookupConverter.GetText("Wizard_Step_3_help");
                    break;
                case 4:
                    _Content = PRILALIO.Converters.UITextLookupConverter.GetText("Wizard_Step_4_help");
                    break;
                case 5:
                    _Content = PRILALIO.Converters.UITextLookupConverter.GetText("Wizard_Step_5_help");
                    break;
                case 6:
                    _Content = PRILALIO.Converters.UITextLookupConverter.GetText("Wizard_Step_6_help");
                    break;
                case 7:
                    _Content = PRILALIO.Converters.UITextLookupConverter.GetText("Wizard_Step_7_help");
                    break;
                case 8:
                    _Content = PRILALIO.Converters.UITextLookupConverter.GetText("Wizard_Step_8_help");
                    break;
                case 9:
                    _Content = PRILALIO.Converters.UITextLookupConverter.GetText("Wizard_Step_9_help");
                    break;
                case 10:
                    _Content = PRILALIO.Converters.UITextLookupConverter.GetText("Wizard_Step_10_help");
                    break;
                case 11:
                    _Content = PRILALIO.Converters.UITextLookupConverter.GetText("Wizard_Step_11_help");
                    break;
                case 12:
                    _Content = PRILALIO.Converters.UITextLookupConverter.GetText("Wizard_Step_12_help");
                    break;
                case 13:
                    _Content = PRILALIO.Converters.UITextLookupConverter.GetText("Wizard_Step_13_help");
                    break;
                case 14:
                    _Content = PRILALIO.Converters.UITextLookupConverter.GetText("Wizard_Step_14_help");
                    break;

            }
            // Returns either the looked-up text or the empty default.
            return _Content;



        }

        /// <summary>
        /// Help text is display-only, so nothing is converted back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
