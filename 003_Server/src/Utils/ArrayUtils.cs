using System;
using System.Collections.Generic;

namespace Daldevel.Utils
{
    public static class ArrayUtils
    {
        public static bool IsEmpty<T>(this ICollection<T> collection)
        {
            return collection.Count == 0;
        }

        public static bool IsNullOrEmpty(this Array array)
        {
            return array == null || array.Length == 0;
        }
    }
}
