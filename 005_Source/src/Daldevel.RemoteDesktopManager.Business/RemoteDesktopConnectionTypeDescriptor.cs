namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Remote Desktop entries, opened by the host's session application.
    /// </summary>
    public class RemoteDesktopConnectionTypeDescriptor : RDPConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.RemoteDesktop;
        public override string Name => "Remote Desktop";
    }
}
