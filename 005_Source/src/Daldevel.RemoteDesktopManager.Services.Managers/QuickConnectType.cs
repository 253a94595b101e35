namespace Daldevel.RemoteDesktopManager.Services.Managers
{
    /// <summary>
    /// The quick connect kinds that open a new entry of a session type; any other value names a template.
    /// The default of the options is "RDP".
    /// </summary>
    public static class QuickConnectType
    {
        public const string RDP = "RDP";
        public const string VNC = "VNC";
        public const string SSH = "SSH";
        public const string TelnetRaw = "TelnetRaw";
        public const string HttpHttps = "HttpHttps";
        public const string ARD = "ARD";
    }
}
