using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TorbeRo.Base.Collections
{
    /// <summary>
    /// A copy of the given items that callers can read but not change.
    /// </summary>
    public class ReadOnlyList<T> : ReadOnlyCollection<T>
    {
        public ReadOnlyList(IEnumerable<T> items)
            : base(items == null ? new List<T>() : new List<T>(items))
        {
        }
    }

    /// <summary>
    /// A read-only list whose items can also be looked up by the key the given function reads from
    /// each. Several items may share a key; the lookup returns the first, or the default when none.
    /// </summary>
    public class ReadOnlyList<T, K> : ReadOnlyList<T>
    {
        private readonly Dictionary<K, T> byKey = new Dictionary<K, T>();

        public ReadOnlyList(IEnumerable<T> items, Fn<T, K> keyOf)
            : base(items)
        {
            foreach (T item in this)
            {
                K key = keyOf(item);
                if (key != null && !this.byKey.ContainsKey(key))
                {
                    this.byKey.Add(key, item);
                }
            }
        }

        public T this[K key]
        {
            get
            {
                T item;
                return key != null && this.byKey.TryGetValue(key, out item) ? item : default(T);
            }
        }
    }
}
