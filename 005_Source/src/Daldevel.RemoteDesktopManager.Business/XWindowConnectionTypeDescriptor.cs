namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// X Window entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class XWindowConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.XWindow;
        public override string Name => "X Window";
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 6000;
        }
    }
}
