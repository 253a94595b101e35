using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An application tool given by an add-on, as the application keeps it.
    /// </summary>
    public class ApplicationToolAddOn
    {
        public ApplicationToolAddOn(IApplicationToolAddOn addOn)
        {
            this.AddOn = addOn;
        }

        public IApplicationToolAddOn AddOn { get; }

        /// <summary>
        /// Whether the tool was loaded as an add-on (rather than built in).
        /// </summary>
        public bool IsAddOn { get; set; }
    }
}
