namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// VPN entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class VPNConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.VPN;
        public override string Name => "VPN";
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;
    }
}
