namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Constant values shown by the application.
    /// </summary>
    public static class RDMConstantHelper
    {
        /// <summary>
        /// How a data source reaches its storage, as shown on its information page.
        /// </summary>
        public static class ConnectionProtocols
        {
            public const string REMOTE_DESKTOP_MANAGER = "HTTPS (Remote Desktop Manager Online)";
        }
    }
}
