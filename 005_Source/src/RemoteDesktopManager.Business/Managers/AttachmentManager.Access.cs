using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Who may change the attachments of an entry.
    /// </summary>
    public static partial class AttachmentManager
    {
        /// <summary>
        /// Attachments are changed on a data source that can be written to, while it is online, by a user who may
        /// add attachments to the entry.
        /// </summary>
        public static bool CanAddEditDeleteAttachment(Connection connection)
        {
            var dataSource = ConnectionManager.DataSource;
            if (connection == null || dataSource == null || dataSource.IsReadOnly || OfflineManager.IsOffline)
            {
                return false;
            }

            return SecurityRoleManager.HasAccess(connection, SecurityRoleRight.AttachmentAdd);
        }
    }
}
