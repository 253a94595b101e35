namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// WMI session tools. Running one needs its runner, which the host has; here it has none.
    /// </summary>
    public class WMISessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.WMI;
        public override string Name => "WMI";
    }
}
