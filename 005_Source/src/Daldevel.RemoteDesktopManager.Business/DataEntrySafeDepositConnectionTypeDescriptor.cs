namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Safe Deposit data entries.
    /// </summary>
    public class DataEntrySafeDepositConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.SafeDeposit;
        public override string Name => "Safe Deposit";
    }
}
