namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Radmin entries. Opening one hands it to its session application, which the host has.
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
