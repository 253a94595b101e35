using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The backup of the current data source is configured but its subscription has expired.
    /// </summary>
    public class NotificationExpiredOnlineBackupDescriptor : NotificationInfoDescriptor
    {
        public override string ID => "ExpiredOnlineBackup";

        public override NotificationInfo[] Refresh()
        {
            return BackupManager.IsConfigured && BackupManager.IsExpired ? new[] { new NotificationInfo { DescriptorID = ID } } : new NotificationInfo[0];
        }

        public override bool View(NotificationInfo notification)
        {
            Kernel.UIService.ShowMessage(string.Format("{0}: {1}", UIResources.lblBackupConfigured, BackupManager.DestinationName));
            return true;
        }
    }
}
