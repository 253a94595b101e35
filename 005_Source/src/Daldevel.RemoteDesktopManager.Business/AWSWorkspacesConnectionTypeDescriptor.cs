namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// AWS WorkSpaces entries, opened by the host's session application.
    /// </summary>
    public class AWSWorkspacesConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.AWSWorkspaces;
        public override string Name => "AWS WorkSpaces";
    }
}
