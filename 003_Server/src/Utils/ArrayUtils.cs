using System;
using System.Collections.Generic;

namespace Daldevel.Utils
{
    public static class ArrayUtils
    {
        public static readonly string[] Empty = new string[0];

        public static T[] ToSingleArray<T>(this T item)
        {
            return new[] { item };
        }

        public static bool IsEmpty<T>(this ICollection<T> collection)
        {
            return collection.Count == 0;
        }

        public static bool IsNullOrEmpty<T>(this List<T> list)
        {
            return list == null || list.Count == 0;
        }

        public static bool IsNullOrEmpty(this Array array)
        {
            return array == null || array.Length == 0;
        }
    }
}
