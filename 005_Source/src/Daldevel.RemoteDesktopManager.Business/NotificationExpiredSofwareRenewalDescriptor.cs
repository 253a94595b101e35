using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Software entries that are not renewed automatically and whose licence expires or has expired.
    /// </summary>
    public class NotificationExpiredSofwareRenewalDescriptor : NotificationInfoDescriptor
    {
        public override string ID => "ExpiredSoftwareRenewal";

        public override NotificationInfo[] Refresh()
        {
            return FindEntries(c => c.ConnectionType == ConnectionType.DataEntry
                && !c.DataEntry.SoftwareIsAutomaticRenewal
                && IsExpiring(c.DataEntry.SoftwareExpiration, OptionManager.Options.NotificationExpiringSoftwareRenewalDays));
        }
    }
}
