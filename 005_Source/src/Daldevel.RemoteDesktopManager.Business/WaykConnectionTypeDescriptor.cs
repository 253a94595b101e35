namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Wayk Now entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class WaykConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Wayk;
        public override string Name => "Wayk Now";
        public override bool SupportEmbedded => true;
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 4489;
        }
    }
}
