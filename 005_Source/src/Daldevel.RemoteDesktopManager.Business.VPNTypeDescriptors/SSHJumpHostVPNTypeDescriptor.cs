namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// A tunnel through an SSH jump host. No opener is made for it on this platform: such a VPN is opened outside the application.
    /// </summary>
    public class SSHJumpHostVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application
        {
            get { return VPNApplication.SSHJumpHost; }
        }
    }
}
