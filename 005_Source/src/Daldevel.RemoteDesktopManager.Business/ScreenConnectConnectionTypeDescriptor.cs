namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// ScreenConnect entries. Opening one hands it to its session application, which the host has.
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
