using Daldevel.RemoteDesktopManager.Business.VPNOpeners;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// A SonicWall VPN. The host's VPN activity opens it.
    /// </summary>
    public class SonicWallVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application
        {
            get { return VPNApplication.SonicWall; }
        }

        public override VPNOpener CreateOpener()
        {
            return new HostVPNOpener(Application);
        }
    }
}
