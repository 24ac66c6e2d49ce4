using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace PRILALIO.Converters
{
    /// <summary>
    /// The colour of a status lamp: a LightState as its colour, or a bool as the colour named by
    /// the parameter (Green when none) when true and grey when false.
    /// </summary>
    class LampBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is LightState)
            {
                switch ((LightState)value)
                {
                    case LightState.Red: return Brushes.Red;
                    case LightState.Green: return Brushes.LimeGreen;
                    case LightState.Amber: return Brushes.Orange;
                    default: return Brushes.Gray;
                }
            }
            if (value is bool && (bool)value)
                return new BrushConverter().ConvertFromString((string)parameter ?? "LimeGreen");
            return Brushes.Gray;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
