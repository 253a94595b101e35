namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// TeamViewer entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class TeamViewerConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.TeamViewer;
        public override string Name => "TeamViewer";
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;
        public override bool SupportPing => false;
    }
}
