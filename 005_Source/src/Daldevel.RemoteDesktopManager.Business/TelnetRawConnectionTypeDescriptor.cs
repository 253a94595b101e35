namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Telnet (Raw) entries, opened by the host's session application.
    /// </summary>
    public class TelnetRawConnectionTypeDescriptor : TelnetTerminalConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.TelnetRaw;
        public override string Name => "Telnet (Raw)";
    }
}
