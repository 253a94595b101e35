namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// A tunnel through a gateway entry of the data source. No opener is made for it on this platform: such a VPN is opened outside the application.
    /// </summary>
    public class ExistingGatewayVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application
        {
            get { return VPNApplication.ExistingGateway; }
        }
    }
}
