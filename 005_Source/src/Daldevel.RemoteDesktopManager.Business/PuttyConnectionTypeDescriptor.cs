namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Putty (SSH, Telnet, Rlogin, Raw) entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class PuttyConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Putty;
        public override string Name => "Putty (SSH, Telnet, Rlogin, Raw)";
        public override bool SupportEmbedded => true;
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;
        public override bool SupportPrivateKey => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 22;
        }
    }
}
