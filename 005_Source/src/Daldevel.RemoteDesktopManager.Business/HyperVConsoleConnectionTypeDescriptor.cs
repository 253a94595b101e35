namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Hyper-V Console entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class HyperVConsoleConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.HyperV;
        public override string Name => "Hyper-V Console";
        public override bool SupportEmbedded => true;
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;
        public override bool SupportParentHypervisorHost => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 2179;
        }
    }
}
