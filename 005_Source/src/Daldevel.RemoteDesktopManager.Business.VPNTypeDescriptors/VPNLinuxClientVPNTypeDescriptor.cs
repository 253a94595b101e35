namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// A VPN opened by a Linux VPN client. No opener is made for it on this platform: such a VPN is opened outside the application.
    /// </summary>
    public class VPNLinuxClientVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application
        {
            get { return VPNApplication.VPNLinuxClient; }
        }
    }
}
