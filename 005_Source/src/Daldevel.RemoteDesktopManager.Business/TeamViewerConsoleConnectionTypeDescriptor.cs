namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// TeamViewer Console entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class TeamViewerConsoleConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.TeamViewerConsole;
        public override string Name => "TeamViewer Console";
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;
        public override bool SupportPing => false;
    }
}
