// Stand-in for the maker's CommonLang.HashMap: a Dictionary whose lookups give default instead of throwing.
using System.Collections.Generic;

namespace CommonLang
{
    public class HashMap<K, V> : Dictionary<K, V>
    {
        public V Get(K key)
        {
            V v;
            if (key != null && TryGetValue(key, out v)) return v;
            return default(V);
        }
        public void Put(K key, V value) { this[key] = value; }
        /// <summary>Removes the key and gives its value, or default when it was absent.</summary>
        public V RemoveByKey(K key)
        {
            V v;
            if (key != null && TryGetValue(key, out v))
            {
                Remove(key);
                return v;
            }
            return default(V);
        }
    }
}
