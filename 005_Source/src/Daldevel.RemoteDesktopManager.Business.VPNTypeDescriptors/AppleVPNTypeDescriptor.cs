using Daldevel.RemoteDesktopManager.Business.VPNOpeners;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// A VPN of the Apple network settings. The host's VPN activity opens it.
    /// </summary>
    public class AppleVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application
        {
            get { return VPNApplication.Apple; }
        }

        public override VPNOpener CreateOpener()
        {
            return new HostVPNOpener(Application);
        }
    }
}
