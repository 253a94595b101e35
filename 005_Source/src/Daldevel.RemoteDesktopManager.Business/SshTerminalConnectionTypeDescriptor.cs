namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// SSH Shell entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class SshTerminalConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.SSHShell;
        public override string Name => "SSH Shell";
        public override bool SupportEmbedded => true;
        public override bool SupportExternal => true;
        public override bool SupportFullscreen => true;
        public override bool SupportCredentialRepository => true;
        public override bool SupportPrivateKey => true;
        public override bool SupportSessionRecording => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 22;
        }
    }
}
