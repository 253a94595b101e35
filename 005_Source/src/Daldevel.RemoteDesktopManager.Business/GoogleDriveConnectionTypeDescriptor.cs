namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Google Drive Explorer entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class GoogleDriveConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.GoogleDrive;
        public override string Name => "Google Drive Explorer";
        public override bool SupportEmbedded => true;
        public override bool SupportPing => false;
    }
}
