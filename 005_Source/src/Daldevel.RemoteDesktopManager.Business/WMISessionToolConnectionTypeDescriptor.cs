namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// WMI session tools, not supported on this platform.
    /// </summary>
    public class WMISessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.WMI;
        public override string Name => "WMI";
    }
}
