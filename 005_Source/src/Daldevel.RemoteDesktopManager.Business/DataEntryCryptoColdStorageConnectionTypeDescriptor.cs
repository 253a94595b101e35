namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Crypto Cold Storage data entries.
    /// </summary>
    public class DataEntryCryptoColdStorageConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.CryptoColdStorage;
        public override string Name => "Crypto Cold Storage";
    }
}
