namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Active Directory Console entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class ActiveDirectoryConsoleConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.ActiveDirectoryConsole;
        public override string Name => "Active Directory Console";
        public override bool SupportEmbedded => true;
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 389;
        }
    }
}
