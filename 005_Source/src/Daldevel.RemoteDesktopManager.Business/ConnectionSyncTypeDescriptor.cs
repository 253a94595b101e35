namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Synchronizer entries.
    /// </summary>
    public class ConnectionSyncTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Synchronizer;
        public override string Name => "Synchronizer";
        public override bool SupportOpen => false;
        public override bool SupportPing => false;
    }
}
