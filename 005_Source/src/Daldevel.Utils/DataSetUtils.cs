using System;

namespace Daldevel.Utils
{
    /// <summary>
    /// Tests the values read from a database.
    /// </summary>
    public static class DataSetUtils
    {
        public static bool IsNullOrDBNull(object value)
        {
            return value == null || value == DBNull.Value;
        }

        public static bool IsNullOrDBNullOrEmpty(this object value)
        {
            return IsNullOrDBNull(value) || value.ToString().Length == 0;
        }
    }
}
