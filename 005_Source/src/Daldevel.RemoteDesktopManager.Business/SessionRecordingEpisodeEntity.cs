using System;
using System.Data;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A recorded session as read from the connection log.
    /// </summary>
    public class SessionRecordingEpisodeEntity
    {
        public Guid ConnectionID { get; set; }

        public string ConnectionName { get; set; }

        public int? Duration { get; set; }

        public DateTime? EndDateTime { get; set; }

        public Guid ID { get; set; }

        public int? RecordingEpisode { get; set; }

        public Guid? RepositoryID { get; set; }

        public DateTime? StartDateTime { get; set; }

        public void FromDataRow(DataRow row)
        {
            this.ID = ToGuid(Read(row, "ID")) ?? Guid.Empty;
            this.RepositoryID = ToGuid(Read(row, "RepositoryID"));
            this.ConnectionID = ToGuid(Read(row, "ConnectionID")) ?? Guid.Empty;
            this.ConnectionName = Read(row, "ConnectionName") as string;
            this.StartDateTime = ToDateTime(Read(row, "StartDateTime"));
            this.EndDateTime = ToDateTime(Read(row, "EndDateTime"));
            this.Duration = ToInt(Read(row, "Duration"));
            this.RecordingEpisode = ToInt(Read(row, "RecordingEpisode"));
        }

        private static object Read(DataRow row, string column)
        {
            if (row == null || !row.Table.Columns.Contains(column) || row.IsNull(column))
            {
                return null;
            }

            return row[column];
        }

        private static Guid? ToGuid(object value)
        {
            if (value == null)
            {
                return null;
            }

            if (value is Guid)
            {
                return (Guid)value;
            }

            if (value is byte[])
            {
                return new Guid((byte[])value);
            }

            Guid guid;
            return Guid.TryParse(value.ToString(), out guid) ? guid : (Guid?)null;
        }

        private static DateTime? ToDateTime(object value)
        {
            return value == null ? (DateTime?)null : Convert.ToDateTime(value);
        }

        private static int? ToInt(object value)
        {
            return value == null ? (int?)null : Convert.ToInt32(value);
        }
    }
}
