namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Credit Card data entries.
    /// </summary>
    public class DataEntryCreditCardConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.CreditCard;
        public override string Name => "Credit Card";
    }
}
