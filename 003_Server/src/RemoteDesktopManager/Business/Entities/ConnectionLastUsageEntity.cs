using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class ConnectionLastUsageEntity
    {
        public Guid ConnectionID { get; set; }

        public Guid ID { get; set; }

        public DateTime? StartDateTime { get; set; }
    }
}
