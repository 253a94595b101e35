using Daldevel.RemoteDesktopManager.Business.VPNOpeners;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// A Microsoft (Windows) VPN. The host's VPN activity opens it.
    /// </summary>
    public class MicrosoftVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application
        {
            get { return VPNApplication.Microsoft; }
        }

        public override VPNOpener CreateOpener()
        {
            return new HostVPNOpener(Application);
        }
    }
}
