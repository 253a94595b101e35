using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class DataSourceInfoEntity
    {
        /// <summary>Size of the attachments, in kilobytes.</summary>
        public int AttachmentSize { get; set; }

        public bool AllowAttachments { get; set; }

        public bool AllowConnectionLogs { get; set; }

        public bool AllowSharing { get; set; }

        public int ConnectionCount { get; set; }

        public string Description { get; set; }

        public Guid ID { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsTrial { get; set; }

        public string License { get; set; }

        public DateTime? LicenseExpiration { get; set; }

        /// <summary>Allowed size of the attachments, in kilobytes.</summary>
        public int MaxAttachmentSize { get; set; }

        public int MaxConnectionCount { get; set; }

        public int MaxUserCount { get; set; }

        public string Name { get; set; }

        public SubscriptionProductType SubscriptionType { get; set; }

        public int UserCount { get; set; }
    }
}
