namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The outcome of opening a VPN through an add-on.
    /// </summary>
    public class VPNOpenResult
    {
    }
}
