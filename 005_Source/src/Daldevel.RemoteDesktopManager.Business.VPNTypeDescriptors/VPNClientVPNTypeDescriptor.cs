namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// A VPN opened by a VPN client application of the device. No opener is made for it on this platform: such a VPN is opened outside the application.
    /// </summary>
    public class VPNClientVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application
        {
            get { return VPNApplication.VPNClient; }
        }
    }
}
