namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// OneDrive Explorer entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class OneDriveExplorerConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.OneDriveExplorer;
        public override string Name => "OneDrive Explorer";
        public override bool SupportEmbedded => true;
        public override bool SupportPing => false;
    }
}
