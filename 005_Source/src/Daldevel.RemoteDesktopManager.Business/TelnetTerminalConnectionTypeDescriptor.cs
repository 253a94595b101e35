namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Telnet entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class TelnetTerminalConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Telnet;
        public override string Name => "Telnet";
        public override bool SupportEmbedded => true;
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 23;
        }
    }
}
