/*
 * Shows one of three event-type icons. The parameter picks the icon (1, 2 or 3), and the result is
 * Visible only when the bound EventTypes value is the one paired with that number.
 */
using System;
using System.Windows;
using System.Windows.Data;
using PRILALIO;

namespace PRILALIO.Converters
{
    [ValueConversion(typeof(EventTypes), typeof(Visibility))] 
    public class EventTypeIcoVisibilityConverter : IValueConverter 
    { 
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) 
        {
            EventTypes eventType = (EventTypes)value;
            // A null parameter or non-numeric text throws here.
            int iTargetType = int.Parse(parameter.ToString());
            Visibility returnValue = Visibility.Collapsed;
            
            // DeviceClosureIntegrator pairs with parameter 1, ControlSource with 2 and
            // EventSchedule with 3. Any other event type, or a mismatch, stays Collapsed. Example:
            // ControlSource with parameter "2" is Visible, and with "3" it is Collapsed.
            switch (eventType)
            {
                case EventTypes.DeviceClosureIntegrator:
                    if (1 == iTargetType) { returnValue = Visibility.Visible; }
                    break;
                case EventTypes.ControlSource:
                    if (2 == iTargetType) { returnValue = Visibility.Visible; }
                    break;
                case EventTypes.EventSchedule:
                    if (3 == iTargetType) { returnValue = Visibility.Visible; }
                    break;   
            }
            return returnValue;
        } 
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) 
        { 
           // We let the target control handle this
            return null;
        } 
    } 
}
