/*
 * Converts exchange-XML text to the requested type after unwrapping Nullable<T>; empty text gives
 * null for any type but string.
 */
using System;
using System.Globalization;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Misc.Xml
{
    /// <summary>
    /// Reads values written in exchange XML (invariant culture).
    /// </summary>
    public static class XmlFormatter
    {
        public static object Parse(string text, Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            if (string.IsNullOrEmpty(text) && t != typeof(string)) return null;
            // DateTime uses RoundtripKind, so a trailing Z or offset in the text decides the Kind;
            // other types go to ConvertToSystemType.
            if (t == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return StaticFunctions.ConvertToSystemType(text, t);
        }
    }
}
