namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Microsoft Remote Desktop (RDP) entries, opened by the host's session application.
    /// </summary>
    public class RDPConfiguredConnectionTypeDescriptor : RDPConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.RDPConfigured;
    }
}
