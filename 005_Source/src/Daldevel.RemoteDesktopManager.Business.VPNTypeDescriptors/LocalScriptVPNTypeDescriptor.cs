namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// A VPN opened and closed by scripts run on this device. No opener is made for it on this platform: such a VPN is opened outside the application.
    /// </summary>
    public class LocalScriptVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application
        {
            get { return VPNApplication.LocalScript; }
        }
    }
}
