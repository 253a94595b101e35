namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Switches of the load-time diagnostics.
    /// </summary>
    public static class RemoteDesktopManagerTime
    {
        /// <summary>
        /// When on (with the system debug level), the data of every entry read from the data source is logged.
        /// </summary>
        public static bool SuperDebugMode { get; set; }
    }
}
