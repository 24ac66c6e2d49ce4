/*
 * Converts between PSFunctions action values and the integers 0 to 11 in both directions, in a
 * fixed order from Action_Up (0) to Action_Zoom_Out (11). The two switch statements mirror each
 * other, so a change to one order must be made in the other as well.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace PRILALIO.Controls.PSButtonsUI
{
    [ValueConversion(typeof(PSFunctions), typeof(int))]
    public class ActionTypeConverter : IValueConverter
    {
         /// <summary>
         /// Unboxes value straight to PSFunctions, so a null or a value of another type throws
         /// instead of converting. Any action outside the twelve listed ones gives -1.
         /// </summary>
         public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            PSFunctions actionType = (PSFunctions)value;
            int actionTypeAsInt = 0;
            switch (actionType)
            {
                case PSFunctions.Action_Up:
                    actionTypeAsInt = 0;
                    break;
                case PSFunctions.Action_Down:
                    actionTypeAsInt = 1;
                    break;
                case PSFunctions.Action_Left:
                    actionTypeAsInt = 2;
                    break;
                case PSFunctions.Action_Right:
                    actionTypeAsInt = 3;
                    break;
                case PSFunctions.Action_Stop:
                    actionTypeAsInt = 4;
                    break;
                case PSFunctions.Action_Home:
                    actionTypeAsInt = 5;
                    break;
                case PSFunctions.Action_Track:
                    actionTypeAsInt = 6;
                    break;
                case PSFunctions.Action_Diffusing:
                    actionTypeAsInt = 7;
                    break;
                case PSFunctions.Action_Spot:
                    actionTypeAsInt = 8;
                    break;
                case PSFunctions.Action_Flood:
                    actionTypeAsInt = 9;
                    break;
                case PSFunctions.Action_Zoom_In:
                    actionTypeAsInt = 10;
                    break;
                case PSFunctions.Action_Zoom_Out:
                    actionTypeAsInt = 11;
                    break;
                default:
                    actionTypeAsInt = -1;
                    break;
            }
            return actionTypeAsInt;
        }

        /// <summary>
        /// Integers 0 to 11 map back to the actions Convert produced them from. Any other integer,
        /// including the -1 that Convert returns for unlisted actions, becomes Action_Up. For
        /// example, an unlisted action becomes -1 in Convert and comes back as Action_Up, so the
        /// round trip does not keep it. value is cast to int, so a non-int value throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int actionTypeAsInt = (int)value; 
            PSFunctions actionType;
            switch (actionTypeAsInt)
            {
                case 0:
                    actionType = PSFunctions.Action_Up;
                    break;
                case 1:
                    actionType = PSFunctions.Action_Down;
                    break;
                case 2:
                    actionType = PSFunctions.Action_Left;
                    break;
                case 3:
                    actionType = PSFunctions.Action_Right;
                    break;
                case 4:
                    actionType = PSFunctions.Action_Stop;
                    break;
                case 5:
                    actionType = PSFunctions.Action_Home;
                    break;
                case 6:
                    actionType = PSFunctions.Action_Track;
                    break;
                case 7:
                    actionType = PSFunctions.Action_Diffusing;
                    break;
                case 8:
                    actionType = PSFunctions.Action_Spot;
                    break;
                case 9:
                    actionType = PSFunctions.Action_Flood;
                    break;
                case 10:
                    actionType = PSFunctions.Action_Zoom_In;
                    break;
                case 11:
                    actionType = PSFunctions.Action_Zoom_Out;
                    break;
                default:
                    actionType = PSFunctions.Action_Up;
                    break;
            }
            return actionType;
        }
    }
}
