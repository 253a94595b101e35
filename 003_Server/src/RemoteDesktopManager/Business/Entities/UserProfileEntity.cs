using System;
using System.Data;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class UserProfileEntity
    {
        public string Address { get; set; }

        public string CellPhone { get; set; }

        public string CompanyName { get; set; }

        public string CountryCode { get; set; }

        public string CountryName { get; set; }

        public string Culture { get; set; }

        public string Department { get; set; }

        public string Fax { get; set; }

        public string FirstName { get; set; }

        public string GravatarEmail { get; set; }

        public Guid ID { get; set; }

        public string JobTitle { get; set; }

        public string LastName { get; set; }

        public string Phone { get; set; }

        public string State { get; set; }

        public Guid UserID { get; set; }

        public string Workphone { get; set; }

        /// <summary>The profile part of a user from a row of the user query (a missing column or a null leaves the default).</summary>
        public static UserProfileEntity ToEntity(DataRow row)
        {
            return new UserProfileEntity
            {
                ID = ToGuid(Value(row, "UserProfileID")),
                UserID = ToGuid(Value(row, "UserID") ?? Value(row, "ID")),
                FirstName = Value(row, "FirstName") as string,
                LastName = Value(row, "LastName") as string,
                CompanyName = Value(row, "CompanyName") as string,
                Phone = Value(row, "Phone") as string,
                Fax = Value(row, "Fax") as string,
                State = Value(row, "State") as string,
                Address = Value(row, "Address") as string,
                CountryCode = Value(row, "CountryCode") as string,
                CountryName = Value(row, "CountryName") as string,
                GravatarEmail = Value(row, "GravatarEmail") as string,
                Culture = Value(row, "Culture") as string,
                Workphone = Value(row, "Workphone") as string,
                CellPhone = Value(row, "CellPhone") as string,
                JobTitle = Value(row, "JobTitle") as string,
                Department = Value(row, "Department") as string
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
