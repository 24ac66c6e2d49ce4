/*
 * Extension helpers for nullable values: four read a bool? so that null counts as neither true nor
 * false, and ToDateString formats a DateTime? as month/day/year, giving an empty string for null.
 */
using System;

namespace PRILALIO.Extensions
{
    public static class NullableExtensions
    {
        public static Boolean IsTrue(this Boolean? val)
        {
            return val ?? false;
        }
        public static Boolean IsFalse(this Boolean? val)
        {
            var result = !val;   // true -> false, false -> true, null -> null
            return result ?? false;
        }
        public static Boolean IsNull(this Boolean? val)
        {
            return !val.HasValue;
        }
        public static Boolean IsNotNull(this Boolean? val)
        {
            return val.HasValue;
        }
        /// <summary>
        /// The / in the format is replaced by the current culture's date separator.
        /// </summary>
        public static string ToDateString(this DateTime? dateTime)
        {
            if (dateTime == null)
                return "";
            else return dateTime.Value.ToString("MM/dd/yyyy");
        }
    }

}
