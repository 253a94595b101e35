namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// OneDrive Explorer entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class OneDriveExplorerConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.OneDriveExplorer;
        public override string Name => "OneDrive Explorer";
        public override bool SupportEmbedded => true;
        public override bool SupportPing => false;
    }
}
