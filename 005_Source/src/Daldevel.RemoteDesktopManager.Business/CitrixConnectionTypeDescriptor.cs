namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Citrix ICA/HDX entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class CitrixConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.ICA;
        public override string Name => "Citrix ICA/HDX";
        public override bool SupportExternal => true;
        public override bool SupportFullscreen => true;
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 1494;
        }
    }
}
