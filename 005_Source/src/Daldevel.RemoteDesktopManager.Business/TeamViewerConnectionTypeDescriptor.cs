namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// TeamViewer entries. Opening one hands it to its session application, which the host has.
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
