using System;

namespace EvdeRex.HiQNet.Enums
{
    public static class EnumExtensions
    {
        //ext method to check whether a device type value is defined or not
        public static Boolean Defined(this HiQnetDeviceType e)
        {
            // An undefined enum value prints as its number, which parses as UInt16. A named value
            // does not parse.
            UInt16 d; return !UInt16.TryParse(e.ToString(), out d);
        }
    }
}
