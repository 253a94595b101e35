using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Common data of an audit log entry: when it happened, its message and the comment the user gave.
    /// The start is now unless set otherwise.
    /// </summary>
    public abstract class LogAuditInfo
    {
        protected LogAuditInfo()
        {
            this.StartDateTimeUtc = DateTime.UtcNow;
            this.StartDateTime = this.StartDateTimeUtc.ToLocalTime();
            this.HandleException = true;
        }

        public string Comment { get; set; }

        public string DataSourceID { get; set; }

        public DateTime? EndDateTime { get; set; }

        public DateTime? EndDateTimeUtc { get; set; }

        /// <summary>
        /// When true, a failure to write the entry is logged before it is thrown again.
        /// </summary>
        public bool HandleException { get; set; }

        public string Message { get; set; }

        public string Prompt { get; set; }

        public string RepositoryID { get; set; }

        public DateTime StartDateTime { get; set; }

        public DateTime StartDateTimeUtc { get; set; }

        public string TicketNumber { get; set; }

        /// <summary>
        /// Marks the entry as ended now.
        /// </summary>
        protected void SetEndedNow()
        {
            this.EndDateTimeUtc = DateTime.UtcNow;
            this.EndDateTime = this.EndDateTimeUtc.Value.ToLocalTime();
        }
    }
}
