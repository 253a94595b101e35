namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Radmin entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class RadminConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Radmin;
        public override string Name => "Radmin";
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 4899;
        }
    }
}
