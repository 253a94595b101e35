namespace Daldevel.Utils
{
    /// <summary>
    /// Compares byte arrays (row versions) as big-endian numbers.
    /// </summary>
    public static class ByteArrayComparer
    {
        /// <summary>
        /// Less than zero when <paramref name="first"/> is lower than <paramref name="second"/>, zero when equal,
        /// more than zero when greater; a missing array is the lowest.
        /// </summary>
        public static int CompareArray(byte[] first, byte[] second)
        {
            if (first == null || second == null)
            {
                return first == null ? (second == null ? 0 : -1) : 1;
            }

            if (first.Length != second.Length)
            {
                return first.Length.CompareTo(second.Length);
            }

            for (int i = 0; i < first.Length; i++)
            {
                if (first[i] != second[i])
                {
                    return first[i].CompareTo(second[i]);
                }
            }

            return 0;
        }
    }
}
