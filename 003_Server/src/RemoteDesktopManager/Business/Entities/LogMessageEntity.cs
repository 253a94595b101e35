using System;
using System.Data;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class LogMessageEntity
    {
        public int Category { get; set; }

        public DateTime CreationDate { get; set; }

        public int ID { get; set; }

        public string Message { get; set; }

        public int MessageType { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// Takes the values of a row of the server log (a missing column or a null leaves the default).
        /// </summary>
        public void FromDataRow(DataRow row)
        {
            ID = Convert.ToInt32(Value(row, "ID") ?? 0);
            Category = Convert.ToInt32(Value(row, "Category") ?? 0);
            MessageType = Convert.ToInt32(Value(row, "MessageType") ?? 0);
            UserName = Value(row, "Username") as string;
            Message = Value(row, "Message") as string;
            CreationDate = Convert.ToDateTime(Value(row, "CreationDate") ?? DateTime.MinValue);
        }

        private static object Value(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) && !row.IsNull(column) ? row[column] : null;
        }
    }
}
