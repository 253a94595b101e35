namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The licence account of the application.
    /// </summary>
    public static class AccountManager
    {
        /// <summary>
        /// The serial of the licence the current data source gives (default registration), empty when it gives none.
        /// </summary>
        public static string LicenseAccount => DataSourceManager.DataSourceSettings?.Serial ?? string.Empty;
    }
}
