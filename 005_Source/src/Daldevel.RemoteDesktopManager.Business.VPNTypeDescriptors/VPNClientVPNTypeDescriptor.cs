using Daldevel.RemoteDesktopManager.Business.VPNOpeners;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// A VPN opened by a VPN client application of the device. The host's VPN activity opens it.
    /// </summary>
    public class VPNClientVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application
        {
            get { return VPNApplication.VPNClient; }
        }

        public override VPNOpener CreateOpener()
        {
            return new HostVPNOpener(Application);
        }
    }
}
