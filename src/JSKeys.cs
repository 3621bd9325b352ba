using System;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Property values that select items: "Name:Value" pairs joined by ';'. A value in brackets,
    /// "[A,B]", is any one of the listed values. Enum properties match by name or number.
    /// </summary>
    public class JSKeys
    {
        private readonly List<KeyValuePair<string, string[]>> _Keys = new List<KeyValuePair<string, string[]>>();

        public JSKeys(string keys)
        {
            foreach (string pair in (keys ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int idx = pair.IndexOf(':');
                if (idx < 0) continue;
                string value = pair.Substring(idx + 1).Trim();
                string[] values = value.StartsWith("[") && value.EndsWith("]")
                    ? value.Substring(1, value.Length - 2).Split(',')
                    : new[] { value };
                _Keys.Add(new KeyValuePair<string, string[]>(pair.Substring(0, idx).Trim(), values));
            }
        }

        public bool Matches(BaseBusinessObject o)
        {
            foreach (var key in _Keys)
            {
                object v = o.GetValue(key.Key);
                bool found = false;
                foreach (string s in key.Value)
                    found |= ValueEquals(v, s.Trim());
                if (!found) return false;
            }
            return true;
        }

        private static bool ValueEquals(object v, string s)
        {
            if (v == null) return s.Length == 0 || string.Equals(s, "null", StringComparison.OrdinalIgnoreCase);
            if (v is Enum)
                return string.Equals(v.ToString(), s, StringComparison.OrdinalIgnoreCase)
                    || Convert.ToInt64(v).ToString() == s;
            return string.Equals(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture), s, StringComparison.OrdinalIgnoreCase);
        }
    }
}
