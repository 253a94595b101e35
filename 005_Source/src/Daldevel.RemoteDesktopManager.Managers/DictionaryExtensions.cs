using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The dictionary helpers the connection manager keeps its caches with.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Sets the value of a key, adding the key when it is missing.
        /// </summary>
        public static void AddOrUpdate<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            lock (dictionary)
            {
                dictionary[key] = value;
            }
        }

        /// <summary>
        /// The value kept for a key in a cache of weak references, while it is still alive; null otherwise.
        /// </summary>
        public static TValue Get<TKey, TValue>(this Dictionary<TKey, WeakReference> cache, TKey key)
            where TValue : class
        {
            lock (cache)
            {
                if (!cache.TryGetValue(key, out WeakReference reference))
                {
                    return null;
                }

                if (reference != null && reference.IsAlive && reference.Target is TValue value)
                {
                    return value;
                }

                cache.Remove(key);
                return null;
            }
        }

        /// <summary>
        /// Keeps a weak reference to a value in a cache.
        /// </summary>
        public static void Set<TKey, TValue>(this Dictionary<TKey, WeakReference> cache, TKey key, TValue value)
            where TValue : class
        {
            lock (cache)
            {
                cache[key] = new WeakReference(value);
            }
        }
    }
}
