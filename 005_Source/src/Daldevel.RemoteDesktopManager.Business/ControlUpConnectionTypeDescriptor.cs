namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// ControlUp entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class ControlUpConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.ControlUp;
        public override string Name => "ControlUp";
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 40705;
        }
    }
}
