namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// A VPN given by another entry of the data source. No opener is made for it on this platform: such a VPN is opened outside the application.
    /// </summary>
    public class ExistingSessionVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application
        {
            get { return VPNApplication.ExistingSession; }
        }
    }
}
