namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Root entries.
    /// </summary>
    public class RootTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.RootConnection;
        public override string Name => "Root";
        public override bool SupportOpen => false;
        public override bool SupportCredentials => false;
        public override bool SupportPing => false;
        public override bool SupportBatchEdit => false;
    }
}
