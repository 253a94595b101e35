namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Apple Remote Desktop entries. Opening one hands it to its session application, which the host has.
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
