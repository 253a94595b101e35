namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Dropbox Explorer entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class DropBoxExplorerConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.DropBoxExplorer;
        public override string Name => "Dropbox Explorer";
        public override bool SupportEmbedded => true;
        public override bool SupportPing => false;
    }
}
