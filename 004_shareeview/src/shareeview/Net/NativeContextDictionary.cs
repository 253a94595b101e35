using System;
using System.Collections.Generic;

namespace Daldevel.Wayk.Net
{
    /// <summary>
    /// Finds the managed object behind the context pointer that a native callback hands back.
    /// Native callbacks may come from any thread.
    /// </summary>
    public class NativeContextDictionary<T>
    {
        readonly Dictionary<IntPtr, T> contexts = new Dictionary<IntPtr, T>();

        // ==================================================
        // Methods
        // ==================================================
        public void Add(IntPtr context, T value)
        {
            lock (contexts)
            {
                contexts[context] = value;
            }
        }

        public void Clear()
        {
            lock (contexts)
            {
                contexts.Clear();
            }
        }

        public bool TryGetValue(IntPtr context, out T value)
        {
            lock (contexts)
            {
                return contexts.TryGetValue(context, out value);
            }
        }
    }
}
