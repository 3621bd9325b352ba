/*
 * Converts raw values from database rows, XML and imported text into .NET types, and reads XML
 * attributes and child elements. The converters that take a default return it for null, DBNull or
 * unreadable input. ConvertTo<T>, the one-argument ConvertToDouble and most branches of
 * ConvertToSystemType throw instead. Parsing uses the invariant culture.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Quaretix.InShop.Misc.General
{
    /// <summary>
    /// Conversions of stored and imported values; each ConvertTo... returns the default when the value cannot be read.
    /// </summary>
    public static class StaticFunctions
    {
        public static T ConvertTo<T>(object value)
        {
            Type t = typeof(T);
            // Enums go through Enum.ToObject, which takes an integral value such as 2, not a name.
            // This method has no default, so a failed conversion throws.
            if (t.IsEnum) return (T)Enum.ToObject(t, value);
            return (T)Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
        }

        public static int ConvertToInt(object value, int defValue)
        {
            if (value == null || value is DBNull) return defValue;
            // Non-string IConvertible values go through Convert.ToInt32: true gives 1, 2.5 rounds
            // to 2 and 3.5 to 4. Overflow, or a type such as DateTime, gives the default.
            if (value is IConvertible && !(value is string))
            {
                try { return Convert.ToInt32(value, CultureInfo.InvariantCulture); }
                catch (Exception) { return defValue; }
            }
            int result;
            // Strings are trimmed and parsed as plain integers, so " 42 " gives 42 but "12.0"
            // gives the default.
            return Int32.TryParse(value.ToString().Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defValue;
        }

        public static long ConvertToLong(object value, long defValue)
        {
            if (value == null || value is DBNull) return defValue;
            long result;
            // Every value is turned into text first, so 3.7 or true gives the default here, where
            // ConvertToInt would return 4 or 1.
            return Int64.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defValue;
        }

        /// <summary>
        /// Both decimal separators are accepted; text that is no number throws.
        /// </summary>
        public static double ConvertToDouble(string value)
        {
            // The comma is swapped for a dot, and NumberStyles.Float allows no group separators.
            // So "1,5" reads as 1.5, but "1.234,5" becomes "1.234.5" and throws.
            return Double.Parse(value.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public static double ConvertToDouble(string value, double defValue)
        {
            if (String.IsNullOrWhiteSpace(value)) return defValue;
            double result;
            // both decimal separators are accepted
            return Double.TryParse(value.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defValue;
        }

        public static bool ConvertToBool(object value, bool defValue)
        {
            bool? result = ConvertToNullableBool(value);
            return result.HasValue ? result.Value : defValue;
        }

        public static bool? ConvertToNullableBool(object value)
        {
            if (value == null || value is DBNull) return null;
            if (value is bool) return (bool)value;
            // Other values become trimmed, lower-case invariant text. "1", "TRUE" or the integer 1
            // give true; "0" or "false" give false; anything else, such as "yes" or 2, gives null.
            string s = Convert.ToString(value, CultureInfo.InvariantCulture).Trim().ToLowerInvariant();
            if (s == "1" || s == "true") return true;
            if (s == "0" || s == "false") return false;
            return null;
        }

        public static DateTime ConvertToDateTime(object value, DateTime defValue)
        {
            if (value == null || value is DBNull) return defValue;
            if (value is DateTime) return (DateTime)value;
            DateTime result;
            // A DateTime passes through; other values are parsed from their ToString text with the
            // invariant culture.
            return DateTime.TryParse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : defValue;
        }

        public static TimeSpan ConvertToTimeSpan(object value, TimeSpan defValue)
        {
            if (value == null || value is DBNull) return defValue;
            if (value is TimeSpan) return (TimeSpan)value;
            TimeSpan result;
            return TimeSpan.TryParse(value.ToString(), CultureInfo.InvariantCulture, out result) ? result : defValue;
        }

        /// <summary>
        /// Converts the stored text form of a value to the given type (enums by name or number).
        /// </summary>
        public static object ConvertToSystemType(string value, Type type)
        {
            if (value == null) return null;
            if (type == typeof(string)) return value;
            if (type.IsEnum) return Enum.Parse(type, value, true);
            // Bool uses the lenient reader, so unreadable text yields null rather than an
            // exception.
            if (type == typeof(bool)) return ConvertToNullableBool(value);
            if (type == typeof(Guid)) return new Guid(value);
            if (type == typeof(TimeSpan)) return TimeSpan.Parse(value, CultureInfo.InvariantCulture);
            if (type == typeof(DateTime)) return DateTime.Parse(value, CultureInfo.InvariantCulture);
            // Floating and decimal types go through ConvertToDouble with default 0, so "1,5" gives
            // 1.5 and "abc" gives 0. The Guid, TimeSpan, DateTime and ChangeType branches throw on
            // bad text.
            if (type == typeof(double) || type == typeof(float) || type == typeof(decimal))
                return Convert.ChangeType(ConvertToDouble(value, 0), type, CultureInfo.InvariantCulture);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public static XmlNode GetNode(XmlNode element, string name)
        {
            if (element == null || String.IsNullOrEmpty(name)) return null;
            XmlNode node = element.Attributes != null ? element.Attributes[name] : null;
            // An attribute of that name wins over the first child element of the same name; null
            // comes back when neither exists.
            return node ?? element[name];
        }

        public static string GetAttributeValue(XmlNode node, string name)
        {
            return GetAttributeValue(node, name, null);
        }

        public static string GetAttributeValue(XmlNode node, string name, string defValue)
        {
            XmlAttribute attr = (node != null && node.Attributes != null) ? node.Attributes[name] : null;
            return attr != null ? attr.Value : defValue;
        }

        /// <summary>
        /// "Name=Value" gives { "Name", "Value" }; a pair without '=' gives { pair, "" }.
        /// </summary>
        public static string[] SplitNameValue(string pair)
        {
            // Splitting at the first '=' keeps any later ones in the value, so "a=b=c" gives {
            // "a", "b=c" }.
            int idx = pair.IndexOf('=');
            if (idx < 0) return new string[] { pair, string.Empty };
            return new string[] { pair.Substring(0, idx), pair.Substring(idx + 1) };
        }
    }
}
