namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Where the public IP address of the device is asked for.
    /// </summary>
    public static partial class PingManager
    {
        /// <summary>
        /// The page that tells the caller its public address ("Address: x.x.x.x" in its body).
        /// </summary>
        public static string PublicIPLookupUrl { get; set; } = "http://checkip.dyndns.org/";
    }
}
