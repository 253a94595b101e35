namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// A VPN opened from a web console. No opener is made for it on this platform: such a VPN is opened outside the application.
    /// </summary>
    public class WebConsoleVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application
        {
            get { return VPNApplication.WebConsole; }
        }
    }
}
