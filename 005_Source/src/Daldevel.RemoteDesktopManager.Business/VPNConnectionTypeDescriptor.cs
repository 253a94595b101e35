namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// VPN entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class VPNConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.VPN;
        public override string Name => "VPN";
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;
    }
}
