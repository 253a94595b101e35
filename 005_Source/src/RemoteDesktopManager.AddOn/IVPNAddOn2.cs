namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// A VPN add-on of the second version of the add-on interface.
    /// </summary>
    public interface IVPNAddOn2 : IVPNAddOn
    {
    }
}
