using System;
using System.Data;

namespace Daldevel.Utils
{
    /// <summary>
    /// Reads the fields of a data row, a missing column or a null value giving the default.
    /// </summary>
    public static class DataRowHelper
    {
        public static string GetStringField(DataRow row, string name)
        {
            object value = GetValue(row, name);
            return value == null ? null : Convert.ToString(value);
        }

        public static bool GetBoolField(DataRow row, string name, bool defaultValue)
        {
            object value = GetValue(row, name);
            return value == null ? defaultValue : Convert.ToBoolean(value);
        }

        public static int GetIntField(DataRow row, string name, int defaultValue = 0)
        {
            object value = GetValue(row, name);
            return value == null ? defaultValue : Convert.ToInt32(value);
        }

        public static DateTime? GetDateTimeField(DataRow row, string name)
        {
            object value = GetValue(row, name);
            return value == null ? (DateTime?)null : Convert.ToDateTime(value);
        }

        public static Guid GetGuidField(DataRow row, string name)
        {
            return GetNullableGuidField(row, name) ?? Guid.Empty;
        }

        public static Guid? GetNullableGuidField(DataRow row, string name)
        {
            object value = GetValue(row, name);
            if (value == null)
            {
                return null;
            }

            if (value is Guid guid)
            {
                return guid;
            }

            return value is byte[] bytes && bytes.Length == 16 ? new Guid(bytes) : new Guid(value.ToString());
        }

        private static object GetValue(DataRow row, string name)
        {
            if (row == null || !row.Table.Columns.Contains(name) || row.IsNull(name))
            {
                return null;
            }

            return row[name];
        }
    }
}
