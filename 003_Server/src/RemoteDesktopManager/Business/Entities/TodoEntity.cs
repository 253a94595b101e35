using System;
using System.Data;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class TodoEntity
    {
        public Guid? AssignedToUserID { get; set; }

        public DateTime? ClosedDate { get; set; }

        public string Comment { get; set; }

        public Guid ConnectionID { get; set; }

        public DateTime CreationDate { get; set; }

        public string CustomField1 { get; set; }

        public string CustomField2 { get; set; }

        public string CustomField3 { get; set; }

        public string Data { get; set; }

        public DateTime? DueDate { get; set; }

        public Guid ID { get; set; }

        public bool IsPrivate { get; set; }

        public string Name { get; set; }

        public int Priority { get; set; }

        public int Status { get; set; }

        public Guid? UserInfoID { get; set; }

        /// <summary>
        /// Takes the values of a row of the Todo table (a missing column or a null leaves the default).
        /// </summary>
        public void FromDataRow(DataRow row)
        {
            ID = ToGuid(Value(row, "ID")) ?? Guid.Empty;
            ConnectionID = ToGuid(Value(row, "ConnectionID")) ?? Guid.Empty;
            UserInfoID = ToGuid(Value(row, "UserInfoID"));
            AssignedToUserID = ToGuid(Value(row, "AssignedToUserID"));
            DueDate = ToDate(Value(row, "DueDate"));
            ClosedDate = ToDate(Value(row, "ClosedDate"));
            CreationDate = ToDate(Value(row, "CreationDate")) ?? DateTime.MinValue;
            Name = Value(row, "Name") as string;
            Data = Value(row, "Data") as string;
            Comment = Value(row, "Comment") as string;
            CustomField1 = Value(row, "CustomField1") as string;
            CustomField2 = Value(row, "CustomField2") as string;
            CustomField3 = Value(row, "CustomField3") as string;
            Priority = Convert.ToInt32(Value(row, "Priority") ?? 0);
            Status = Convert.ToInt32(Value(row, "Status") ?? 0);
            IsPrivate = Convert.ToBoolean(Value(row, "IsPrivate") ?? false);
        }

        private static object Value(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) && !row.IsNull(column) ? row[column] : null;
        }

        private static Guid? ToGuid(object value)
        {
            if (value == null)
                return null;

            if (value is Guid guid)
                return guid;

            return value is byte[] bytes && bytes.Length == 16 ? new Guid(bytes) : new Guid(value.ToString());
        }

        private static DateTime? ToDate(object value)
        {
            return value == null ? (DateTime?)null : Convert.ToDateTime(value);
        }
    }
}
