using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A notification about an entry: which entry, which kind of notification, and where the entry is saved.
    /// </summary>
    public class NotificationInfo
    {
        public Guid ConnectionID { get; set; }

        /// <summary>
        /// The ID of the descriptor that raised the notification.
        /// </summary>
        public string DescriptorID { get; set; }

        public ConnectionDataSourceDestination SourceDestination { get; set; }
    }
}
