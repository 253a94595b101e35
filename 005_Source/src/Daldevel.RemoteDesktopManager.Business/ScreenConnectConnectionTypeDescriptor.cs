namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// ScreenConnect entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class ScreenConnectConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.ScreenConnect;
        public override string Name => "ScreenConnect";
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 8040;
        }
    }
}
