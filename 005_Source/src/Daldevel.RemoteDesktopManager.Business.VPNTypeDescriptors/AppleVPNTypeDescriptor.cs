namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// A VPN of the Apple network settings. No opener is made for it on this platform: such a VPN is opened outside the application.
    /// </summary>
    public class AppleVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application
        {
            get { return VPNApplication.Apple; }
        }
    }
}
