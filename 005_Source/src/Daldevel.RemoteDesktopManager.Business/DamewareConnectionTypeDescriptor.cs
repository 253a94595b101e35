namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Dameware Mini Remote Control entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class DamewareConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Dameware;
        public override string Name => "Dameware Mini Remote Control";
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 6129;
        }
    }
}
