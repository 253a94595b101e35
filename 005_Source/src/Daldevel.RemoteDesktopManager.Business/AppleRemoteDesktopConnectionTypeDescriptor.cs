namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Apple Remote Desktop entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class AppleRemoteDesktopConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.AppleRemoteDesktop;
        public override string Name => "Apple Remote Desktop";
        public override string DefaultOS => "Mac OS";
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 5900;
        }
    }
}
