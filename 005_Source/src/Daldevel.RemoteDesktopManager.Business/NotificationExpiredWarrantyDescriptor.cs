using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Entries whose warranty ends or has ended.
    /// </summary>
    public class NotificationExpiredWarrantyDescriptor : NotificationInfoDescriptor
    {
        public override string ID => "ExpiredWarranty";

        public override NotificationInfo[] Refresh()
        {
            return FindEntries(c => IsExpiring(c.MetaInformation.WarrantyExpiration, OptionManager.Options.NotificationExpiringWarrantyDays));
        }
    }
}
