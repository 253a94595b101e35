namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Google Drive Explorer entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class GoogleDriveConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.GoogleDrive;
        public override string Name => "Google Drive Explorer";
        public override bool SupportEmbedded => true;
        public override bool SupportPing => false;
    }
}
