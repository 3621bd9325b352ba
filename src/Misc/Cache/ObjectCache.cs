using System;
using System.Collections.Concurrent;

namespace Quaretix.InShop.Misc.Cache
{
    /// <summary>
    /// Values kept in memory for a while, by prefix, key and the nest, profile, language, currency and account
    /// they belong to (0 for any).
    /// </summary>
    public class ObjectCache
    {
        private class Entry
        {
            public object Value;
            public int Priority;
            public DateTime Expires;
        }

        private readonly ConcurrentDictionary<string, Entry> _Entries = new ConcurrentDictionary<string, Entry>();

        private static string GetKey(string prefix, string key, int idNest, int idProfile, int idLanguage, int idCurrency, int idAccount)
        {
            return string.Join("|", prefix, key, idNest, idProfile, idLanguage, idCurrency, idAccount);
        }

        /// <summary>
        /// The value; null when there is none or it expired.
        /// </summary>
        public object Get(string prefix, string key, int idNest, int idProfile, int idLanguage, int idCurrency, int idAccount)
        {
            Entry e;
            string k = GetKey(prefix, key, idNest, idProfile, idLanguage, idCurrency, idAccount);
            if (!_Entries.TryGetValue(k, out e)) return null;
            if (e.Expires <= DateTime.Now)
            {
                _Entries.TryRemove(k, out e);
                return null;
            }
            return e.Value;
        }

        public void Add(string prefix, string key, object value, int idNest, int idProfile, int idLanguage, int idCurrency, int idAccount, int priority, DateTime expires)
        {
            _Entries[GetKey(prefix, key, idNest, idProfile, idLanguage, idCurrency, idAccount)] = new Entry { Value = value, Priority = priority, Expires = expires };
        }
    }
}
