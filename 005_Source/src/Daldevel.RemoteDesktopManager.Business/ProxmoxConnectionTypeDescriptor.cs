namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Proxmox entries, opened by the host's session application.
    /// </summary>
    public class ProxmoxConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Proxmox;
        public override string Name => "Proxmox";
    }
}
