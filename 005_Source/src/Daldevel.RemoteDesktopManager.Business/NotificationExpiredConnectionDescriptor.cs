using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Entries whose expiration date is passed or near.
    /// </summary>
    public class NotificationExpiredConnectionDescriptor : NotificationInfoDescriptor
    {
        public override string ID => "ExpiredConnection";

        public override NotificationInfo[] Refresh()
        {
            return FindEntries(c => IsExpiring(c.MetaInformation.Expiration, OptionManager.Options.NotificationExpiringDays));
        }
    }
}
