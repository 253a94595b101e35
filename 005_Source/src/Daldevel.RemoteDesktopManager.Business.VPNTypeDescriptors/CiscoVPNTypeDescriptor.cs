using Daldevel.RemoteDesktopManager.Business.VPNOpeners;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// A Cisco VPN. The host's VPN activity opens it.
    /// </summary>
    public class CiscoVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application
        {
            get { return VPNApplication.Cisco; }
        }

        public override VPNOpener CreateOpener()
        {
            return new HostVPNOpener(Application);
        }
    }
}
