namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// A connection through a jump host. No opener is made for it on this platform: such a VPN is opened outside the application.
    /// </summary>
    public class JumpHostVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application
        {
            get { return VPNApplication.JumpHost; }
        }
    }
}
