using System;

namespace Welririx.Core
{
    /// <summary>
    /// Conversions of stored and passed values.
    /// </summary>
    public static class Converter
    {
        /// <summary>
        /// The text of the value; "" for null and DBNull.
        /// </summary>
        public static string CastToString(object p_objValue)
        {
            string sValue = NullDefault.StringDefault;
            if (p_objValue != null && p_objValue != DBNull.Value)
                sValue = System.Convert.ToString(p_objValue);
            return sValue;
        }

        /// <summary>
        /// The value as an int; 0 when it is empty or not a number.
        /// </summary>
        public static int CastToInt(object p_objValue)
        {
            int nValue = NullDefault.IntDefault;
            int.TryParse(CastToString(p_objValue).Trim(), out nValue);
            return nValue;
        }

        /// <summary>
        /// True for null, DBNull, a blank string, and the ints 0 and 1 (key 1 is the store's "none"
        /// record).
        /// </summary>
        public static bool IsNullRecOrEmpty(object p_objValue)
        {
            if (p_objValue is int)
                return (int)p_objValue <= 1 && (int)p_objValue >= 0;
            return CastToString(p_objValue).IsNullOrWhitespace();
        }

        public static bool IsNullOrWhitespace(this string p_sValue)
        {
            return string.IsNullOrWhiteSpace(p_sValue);
        }
    }
}
