/*
 * Maps DeviceTypeEnum values to display names and back for WPF bindings. The IsEN54 flag changes
 * only how CT16S is displayed. ConvertBack accepts both of its names, so a round trip gives CT16S
 * whichever name was shown.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PRILALIO.Converters
{
    [ValueConversion(typeof(DeviceTypeEnum), typeof(string))]
    class DeviceTypeConverter : IValueConverter
    {
        /// <summary>
        /// Read only by Convert. ConvertBack ignores it because it accepts both names.
        /// </summary>
        public bool IsEN54 { get; set; }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The direct unboxing cast means a null value throws here instead of reaching the
            // default branch.
            var dt = (DeviceTypeEnum)value;
            switch (dt)
            {
                case DeviceTypeEnum.DSP:
                    // Enum.GetName returns the declared member name, so each displayed string
                    // equals a case label that ConvertBack matches.
                    return Enum.GetName(typeof(DeviceTypeEnum), DeviceTypeEnum.DSP);
                case DeviceTypeEnum.CT16S:
                    // For example, with IsEN54 true, CT16S displays as "CT8S", and ConvertBack
                    // maps "CT8S" back to CT16S.
                    if (IsEN54)
                        return "CT8S";
                    else
                        return Enum.GetName(typeof(DeviceTypeEnum), DeviceTypeEnum.CT16S);
                case DeviceTypeEnum.PagingStation:
                    return Enum.GetName(typeof(DeviceTypeEnum), DeviceTypeEnum.PagingStation);
                case DeviceTypeEnum.Amplifier:
                    return Enum.GetName(typeof(DeviceTypeEnum), DeviceTypeEnum.Amplifier);
                case DeviceTypeEnum.GPZ:
                    return Enum.GetName(typeof(DeviceTypeEnum), DeviceTypeEnum.GPZ);
                // Any unlisted value, including None, is shown as the name of None.
                default:
                    return Enum.GetName(typeof(DeviceTypeEnum), DeviceTypeEnum.None);
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a string throws InvalidCastException here.
            var dt = (string)value;
            switch (dt)
            {
                case "DSP":
                    return DeviceTypeEnum.DSP;
                case "CT16S":
                case "CT8S":
                    return DeviceTypeEnum.CT16S;    // CT8S and CT16S are the same device type
                case "PagingStation":
                    return DeviceTypeEnum.PagingStation;
                case "Amplifier":
                    return DeviceTypeEnum.Amplifier;
                case "GPZ":
                    return DeviceTypeEnum.GPZ;
                // An unknown or null string becomes None rather than failing the binding.
                default :
                    return DeviceTypeEnum.None;
            }
        }
    }
}
