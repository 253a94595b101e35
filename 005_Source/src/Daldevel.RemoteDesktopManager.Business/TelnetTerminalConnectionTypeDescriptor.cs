namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Telnet entries. Opening one hands it to its session application, which the host has.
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
