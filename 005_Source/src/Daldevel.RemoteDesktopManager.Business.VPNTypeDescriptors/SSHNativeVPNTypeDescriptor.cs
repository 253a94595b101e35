namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// An SSH tunnel opened by the application. No opener is made for it on this platform: such a VPN is opened outside the application.
    /// </summary>
    public class SSHNativeVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application
        {
            get { return VPNApplication.SSHNative; }
        }
    }
}
