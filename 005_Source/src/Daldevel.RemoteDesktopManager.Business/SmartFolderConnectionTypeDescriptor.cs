namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Smart Folder entries.
    /// </summary>
    public class SmartFolderConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.VirtualGroup;
        public override string Name => "Smart Folder";
        public override bool SupportOpen => false;
        public override bool SupportCredentials => false;
        public override bool SupportPing => false;
    }
}
