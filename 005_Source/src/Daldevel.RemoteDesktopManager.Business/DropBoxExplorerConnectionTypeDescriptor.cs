namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Dropbox Explorer entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class DropBoxExplorerConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.DropBoxExplorer;
        public override string Name => "Dropbox Explorer";
        public override bool SupportEmbedded => true;
        public override bool SupportPing => false;
    }
}
