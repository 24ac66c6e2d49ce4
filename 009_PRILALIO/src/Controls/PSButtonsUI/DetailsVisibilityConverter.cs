/*
 * Decides whether a details panel is shown by comparing the bound integer with a target number
 * given as the converter parameter. Each case from 0 to 12 runs the same equality test. The result
 * is therefore Visible only when the value and the parameter are equal and lie within 0 to 12, and
 * Collapsed otherwise.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace PRILALIO.Controls.PSButtonsUI
{
    [ValueConversion(typeof(int),typeof(Visibility))] 
    public class DetailsVisibilityConverter : IValueConverter 
    { 
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) 
        {
            // value must be a boxed int and parameter must parse as an int. A null parameter or
            // non-numeric text throws.
            int iCurrentType = (int)value;
            int iTargetType = int.Parse(parameter.ToString());
            Visibility returnValue = Visibility.Collapsed;
            // Example: value 7 with parameter "7" gives Visible, and value 7 with "3" gives
            // Collapsed. Value 13 with "13" falls to default and gives Collapsed, as does -1 with
            // any parameter.
            switch (iCurrentType)
            {
                case 0:      
                    if (iCurrentType == iTargetType) { returnValue = Visibility.Visible; }
                    break;
                case 1:
                    if (iCurrentType == iTargetType) { returnValue = Visibility.Visible; }
                    break;
                case 2:
                    if (iCurrentType == iTargetType) { returnValue = Visibility.Visible; }
                    break;
                case 3:
                    if (iCurrentType == iTargetType) { returnValue = Visibility.Visible; }
                    break;
                case 4:
                    if (iCurrentType == iTargetType) { returnValue = Visibility.Visible; }
                    break;
                case 5:
                    if (iCurrentType == iTargetType) { returnValue = Visibility.Visible; }
                    break;
                case 6:
                    if (iCurrentType == iTargetType) { returnValue = Visibility.Visible; }
                    break;
                case 7:
                    if (iCurrentType == iTargetType) { returnValue = Visibility.Visible; }
                    break;
                case 8:
                    if (iCurrentType == iTargetType) { returnValue = Visibility.Visible; }
                    break;
                case 9:
                    if (iCurrentType == iTargetType) { returnValue = Visibility.Visible; }
                    break;
                case 10:
                    if (iCurrentType == iTargetType) { returnValue = Visibility.Visible; }
                    break;
                case 11:
                    if (iCurrentType == iTargetType) { returnValue = Visibility.Visible; }
                    break;
                case 12:
                    if (iCurrentType == iTargetType) { returnValue = Visibility.Visible; }
                    break;
                default:
                    returnValue = Visibility.Collapsed;
                    break;
            }
            return returnValue;
        } 
        /// <summary>
        /// Returns null for every input, so a two-way binding gets no value back from this
        /// converter.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) 
        { 
           // We let the target control handle this
            return null;
        } 
    } 
}
