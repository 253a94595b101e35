using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class BackupJobEntity
    {
        public Guid ID { get; set; }
    }
}
