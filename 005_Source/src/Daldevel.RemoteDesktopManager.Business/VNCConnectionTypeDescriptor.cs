namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// VNC entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class VNCConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.VNC;
        public override string Name => "VNC";
        public override bool SupportEmbedded => true;
        public override bool SupportExternal => true;
        public override bool SupportFullscreen => true;
        public override bool SupportCredentialRepository => true;
        public override bool SupportConnectionOverrides => true;
        public override bool SupportNetworkScan => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 5900;
        }
    }
}
