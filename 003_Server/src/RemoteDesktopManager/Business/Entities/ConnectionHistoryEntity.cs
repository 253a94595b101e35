using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class ConnectionHistoryEntity
    {
        public Guid ConnectionID { get; set; }

        public string CurrentValue { get; set; }

        public string FieldName { get; set; }

        public int ID { get; set; }

        public string MachineName { get; set; }

        public DateTime ModifyDate { get; set; }

        public string OldValue { get; set; }

        public string UserName { get; set; }
    }
}
