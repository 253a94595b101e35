using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class DataSourceInfoEntity
    {
        public bool AllowAttachments { get; set; }

        public bool AllowConnectionLogs { get; set; }

        public bool AllowSharing { get; set; }

        public string Description { get; set; }

        public Guid ID { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsTrial { get; set; }

        public DateTime? LicenseExpiration { get; set; }

        public string Name { get; set; }
    }
}
