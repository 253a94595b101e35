namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// A VPN opened and closed by custom commands. No opener is made for it on this platform: such a VPN is opened outside the application.
    /// </summary>
    public class CustomVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application
        {
            get { return VPNApplication.Custom; }
        }
    }
}
