namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// A tunnel through a Remote Desktop Manager gateway. No opener is made for it on this platform: such a VPN is opened outside the application.
    /// </summary>
    public class RDM_GatewayVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application
        {
            get { return VPNApplication.RDMGateway; }
        }
    }
}
