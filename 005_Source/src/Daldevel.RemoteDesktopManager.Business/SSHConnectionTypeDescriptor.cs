namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// SSH entries, opened by the host's session application.
    /// </summary>
    public class SSHConnectionTypeDescriptor : SshTerminalConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.SSH;
        public override string Name => "SSH";
    }
}
