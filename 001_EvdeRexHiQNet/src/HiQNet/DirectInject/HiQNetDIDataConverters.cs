/*
 * Formats string values before sending: discrete values become eight-digit hex, and all others
 * pass through unchanged.
 */
using System;

namespace HiQNet.DirectInject
{
    public class HiQNetDIDataConverters
    {

        public static string ConvertDataForSend(string data, DIDataType dataType)
        {
            switch (dataType)
            {
                case DIDataType.Discrete:
                    return FormatDiscrete(data);
                default:
                    return data;
            }
        }

        /// <summary>
        /// "255" gives "000000FF" and "-1" gives "FFFFFFFF"; non-integer text throws
        /// InvalidCastException.
        /// </summary>
        public static string FormatDiscrete(string data)
        {
            int dataAsInt;
            if (int.TryParse(data, out dataAsInt))
            {
                return dataAsInt.ToString("X8");
            }
            else
            {
                throw new InvalidCastException();
            }
        }

    }
}
