namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Repository entries.
    /// </summary>
    public class RepositoryConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Repository;
        public override string Name => "Repository";
        public override bool SupportOpen => false;
        public override bool SupportCredentials => false;
        public override bool SupportPing => false;
    }
}
