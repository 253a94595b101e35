using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A connection log entry as sent to the online (RDMO) service.
    /// </summary>
    public class LogEntryEntity
    {
        public int? CloseMode { get; set; }

        public string Comment { get; set; }

        public Guid ConnectionID { get; set; }

        public string ConnectionName { get; set; }

        public string ConnectionTypeName { get; set; }

        public DateTime? EndDateTime { get; set; }

        public string GroupName { get; set; }

        public string HostName { get; set; }

        public Guid ID { get; set; }

        public bool? IsEmbedded { get; set; }

        public string MachineName { get; set; }

        public string Message { get; set; }

        public ConnectionLogMessage MessageType { get; set; }

        public int? OpenMode { get; set; }

        public string Prompt { get; set; }

        public string SecurityGroup { get; set; }

        public DateTime StartDateTime { get; set; }

        public bool? SupportClose { get; set; }

        public string TicketNumber { get; set; }

        public string UserName { get; set; }
    }
}
