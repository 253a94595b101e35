using System;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.Utils
{
    /// <summary>
    /// Sequence helpers.
    /// </summary>
    public static class ExtensionUtils
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            if (items == null)
            {
                return;
            }

            foreach (var item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// Whether the sequence is null or has no item.
        /// </summary>
        public static bool IsEmpty<T>(IEnumerable<T> items)
        {
            return items == null || !items.Any();
        }
    }
}
