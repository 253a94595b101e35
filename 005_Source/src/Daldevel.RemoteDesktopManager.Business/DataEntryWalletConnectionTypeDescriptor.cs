namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Wallet data entries.
    /// </summary>
    public class DataEntryWalletConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.Wallet;
        public override string Name => "Wallet";
    }
}
