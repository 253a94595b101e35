using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// A kind of VPN given by an add-on; the add-on is told by its ID (the sub type).
    /// </summary>
    public class AddOnVPNTypeDescriptor : VPNTypeDescriptor
    {
        private readonly IVPNAddOn vpnAddOn;

        public AddOnVPNTypeDescriptor(IVPNAddOn vpnAddOn)
        {
            this.vpnAddOn = vpnAddOn;
        }

        public override VPNApplication Application
        {
            get { return VPNApplication.AddOn; }
        }

        public override string ApplicationSubType
        {
            get { return this.vpnAddOn.AddOnID.ToString(); }
        }

        /// <summary>
        /// Whether the add-on was loaded as an add-on (rather than built in).
        /// </summary>
        public bool IsAddOn { get; set; }

        public override string Name
        {
            get { return this.vpnAddOn.Name; }
        }
    }
}
