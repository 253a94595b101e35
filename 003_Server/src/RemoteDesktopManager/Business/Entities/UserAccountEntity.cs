using System;
using System.Data;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public partial class UserAccountEntity
    {
        public string ConnectionOverrides { get; set; }

        public string Email { get; set; }

        public string FullName { get; set; }

        public Guid ID { get; set; }

        public bool IsChangePasswordAllowed { get; set; }

        /// <summary>Whether the user owns the data source (its account on the online service).</summary>
        public bool IsOwner { get; set; }

        public bool IsTemplate { get; set; }

        public string Password { get; set; }

        public TwoFactorInfo TwoFactorInfo { get; set; }

        public bool UserMustChangePasswordAtNextLogon { get; set; }

        /// <summary>The account part of a user from a row of the user query (a missing column or a null leaves the default).</summary>
        public static UserAccountEntity ToEntity(DataRow row)
        {
            return new UserAccountEntity
            {
                ID = ToGuid(Value(row, "ID")),
                FullName = Value(row, "FullName") as string,
                Email = Value(row, "Email") as string,
                IsTemplate = Value(row, "IsTemplate") != null && Convert.ToBoolean(Value(row, "IsTemplate")),
                UserMustChangePasswordAtNextLogon = Value(row, "UserMustChangePasswordAtNextLogon") != null && Convert.ToBoolean(Value(row, "UserMustChangePasswordAtNextLogon")),
                ConnectionOverrides = Value(row, "ConnectionOverrides") as string
            };
        }

        private static object Value(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) && !row.IsNull(column) ? row[column] : null;
        }

        private static Guid ToGuid(object value)
        {
            if (value == null)
                return Guid.Empty;

            if (value is Guid guid)
                return guid;

            return value is byte[] bytes && bytes.Length == 16 ? new Guid(bytes) : new Guid(value.ToString());
        }
    }
}
