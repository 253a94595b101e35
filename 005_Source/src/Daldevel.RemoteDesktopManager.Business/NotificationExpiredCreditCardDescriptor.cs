using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Credit card entries that expire or have expired.
    /// </summary>
    public class NotificationExpiredCreditCardDescriptor : NotificationInfoDescriptor
    {
        public override string ID => "ExpiredCreditCard";

        public override NotificationInfo[] Refresh()
        {
            return FindEntries(c => c.ConnectionType == ConnectionType.DataEntry
                && c.DataEntry.HasType(DataEntryConnectionType.CreditCard)
                && IsExpiring(c.DataEntry.CreditCardExpirationDate, OptionManager.Options.NotificationExpiringDays));
        }
    }
}
