namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Host entries.
    /// </summary>
    public class HostConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Host;
        public override string Name => "Host";
        public override bool SupportCredentialRepository => true;
        public override bool SupportOpen => false;
    }
}
