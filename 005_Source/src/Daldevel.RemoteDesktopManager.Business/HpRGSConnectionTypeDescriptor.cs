namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// HP Remote Graphics Software entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class HpRGSConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.HP_RGS;
        public override string Name => "HP Remote Graphics Software";
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 42966;
        }
    }
}
