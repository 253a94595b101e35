namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Mosh entries, opened by the host's session application.
    /// </summary>
    public class MoshConnectionTypeDescriptor : SshTerminalConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Mosh;
        public override string Name => "Mosh";
    }
}
