namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Bank data entries.
    /// </summary>
    public class DataEntryBankConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.BankAccount;
        public override string Name => "Bank";
    }
}
