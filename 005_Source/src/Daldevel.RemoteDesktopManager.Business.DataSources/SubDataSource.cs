using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Base of the parts of a data source (security, log, attachments, ...): they reach the data source that owns them through <see cref="Parent"/>.
    /// </summary>
    public abstract class SubDataSource
    {
        public BaseConnectionDataSource Parent { get; internal set; }

        public virtual bool IsSupported
        {
            get { return false; }
        }

        /// <summary>Value of a text parameter: DBNull for nothing, cut to <paramref name="maxLength"/> when it is above 0.</summary>
        public static object ToDBString(string value, int maxLength = 0)
        {
            if (value == null)
                return DBNull.Value;

            if (maxLength > 0 && value.Length > maxLength)
                return value.Substring(0, maxLength);

            return value;
        }

        /// <summary>Value of a text parameter holding a GUID: DBNull for nothing.</summary>
        public static object ToDBString(Guid? value)
        {
            return value == null ? (object)DBNull.Value : value.Value.ToString();
        }

        /// <summary>Value of a GUID parameter given as text: DBNull for nothing, an empty or an invalid GUID.</summary>
        public static object ToDBGuid(string value)
        {
            Guid guid;
            if (string.IsNullOrWhiteSpace(value) || !Guid.TryParse(value, out guid) || guid == Guid.Empty)
                return DBNull.Value;

            return guid;
        }

        public static object ToDBGuid(Guid? value)
        {
            if (value == null || value.Value == Guid.Empty)
                return DBNull.Value;

            return value.Value;
        }
    }
}
