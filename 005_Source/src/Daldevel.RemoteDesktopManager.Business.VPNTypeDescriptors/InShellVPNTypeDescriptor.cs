namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// A VPN opened by a command of the system shell. No opener is made for it on this platform: such a VPN is opened outside the application.
    /// </summary>
    public class InShellVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application
        {
            get { return VPNApplication.InShell; }
        }
    }
}
