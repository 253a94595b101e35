namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// A SonicWall VPN. No opener is made for it on this platform: such a VPN is opened outside the application.
    /// </summary>
    public class SonicWallVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application
        {
            get { return VPNApplication.SonicWall; }
        }
    }
}
