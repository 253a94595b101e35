namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// PowerShell Remote Console entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class PowerShellRemoteConsoleConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.PowerShellRemoteConsole;
        public override string Name => "PowerShell Remote Console";
        public override bool SupportEmbedded => true;
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 5985;
        }
    }
}
