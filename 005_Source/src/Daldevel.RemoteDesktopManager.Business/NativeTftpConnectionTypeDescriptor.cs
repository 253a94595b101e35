namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// TFTP (Native) entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class NativeTftpConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.TFTP;
        public override string Name => "TFTP (Native)";
        public override bool SupportEmbedded => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 69;
        }
    }
}
