namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// An add-on that adds a kind of VPN.
    /// </summary>
    public interface IVPNAddOn : IAddOn
    {
    }
}
