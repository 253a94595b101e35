using System;
using System.Data;

namespace Daldevel.Utils
{
    /// <summary>
    /// Reads the columns of a data reader, a null value giving the default.
    /// </summary>
    public static class DataReaderUtils
    {
        /// <summary>
        /// The index of a column, -1 when the reader has no such column.
        /// </summary>
        public static int TryGetOrdinal(IDataReader reader, string name)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (string.Equals(reader.GetName(i), name, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }

            return -1;
        }

        public static string ReadString(this IDataReader reader, int index)
        {
            return reader.IsDBNull(index) ? null : Convert.ToString(reader.GetValue(index));
        }

        public static int ReadInt(this IDataReader reader, int index, int defaultValue = 0)
        {
            return reader.IsDBNull(index) ? defaultValue : Convert.ToInt32(reader.GetValue(index));
        }

        public static Guid ReadGuid(this IDataReader reader, int index)
        {
            if (reader.IsDBNull(index))
            {
                return Guid.Empty;
            }

            object value = reader.GetValue(index);
            if (value is Guid guid)
            {
                return guid;
            }

            return value is byte[] bytes && bytes.Length == 16 ? new Guid(bytes) : new Guid(value.ToString());
        }

        public static T ReadEnum<T>(this IDataReader reader, int index) where T : struct
        {
            return (T)Enum.ToObject(typeof(T), reader.ReadInt(index));
        }

        public static DateTime ReadDateTime(this IDataReader reader, int index)
        {
            return reader.ReadNullableDateTime(index) ?? DateTime.MinValue;
        }

        public static DateTime? ReadNullableDateTime(this IDataReader reader, int index)
        {
            return reader.IsDBNull(index) ? (DateTime?)null : Convert.ToDateTime(reader.GetValue(index));
        }
    }
}
