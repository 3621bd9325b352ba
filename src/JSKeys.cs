/*
 * Parses a selection string into keys and tests business objects against them. The string
 * constructor splits the text on ';', skips pairs without ':', and turns a bracketed value into a
 * list split on ','. Matches reads each key's property by name and requires every key to pass,
 * with ValueEquals comparing one stored value against one text.
 */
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
        private readonly List<JSKey> _Keys = new List<JSKey>();

        public JSKeys()
        {
        }

        public JSKeys(string keys)
        {
            foreach (string pair in (keys ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int idx = pair.IndexOf(':');
                // A pair with no colon, such as "Code", is dropped without an error.
                if (idx < 0) continue;
                string value = pair.Substring(idx + 1).Trim();
                string[] values = value.StartsWith("[") && value.EndsWith("]")
                    ? value.Substring(1, value.Length - 2).Split(',')
                    : new[] { value };
                // Keys parsed from the string are never excluding; an excluding key can only come
                // in through Add.
                Add(new JSKey(pair.Substring(0, idx).Trim(), new List<string>(values), false));
            }
        }

        public void Add(JSKey key)
        {
            _Keys.Add(key);
        }

        public bool Matches(BaseBusinessObject o)
        {
            foreach (JSKey key in _Keys)
            {
                object v = o.GetValue(key.Name);
                bool found = false;
                foreach (string s in key.Values)
                    found |= ValueEquals(v, s.Trim());
                // A normal key needs a match and an excluding key needs a miss. With no keys at
                // all, Matches returns true.
                if (found == key.Exclude) return false;
            }
            return true;
        }

        private static bool ValueEquals(object v, string s)
        {
            // A null value matches an empty text or "null" in any case, so "Code:" selects objects
            // whose Code is null.
            if (v == null) return s.Length == 0 || string.Equals(s, "null", StringComparison.OrdinalIgnoreCase);
            // An enum value matches its name in any case or its number, so a value Red numbered 2
            // matches "red" or "2".
            if (v is Enum)
                return string.Equals(v.ToString(), s, StringComparison.OrdinalIgnoreCase)
                    || Convert.ToInt64(v).ToString() == s;
            return string.Equals(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture), s, StringComparison.OrdinalIgnoreCase);
        }
    }
}
