namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// PowerShell entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class PowerShellConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.PowerShell;
        public override string Name => "PowerShell";
        public override bool SupportEmbedded => true;
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 5985;
        }
    }
}
