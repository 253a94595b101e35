namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Wifi data entries.
    /// </summary>
    public class DataEntryWifiConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.WifiKey;
        public override string Name => "Wifi";
    }
}
