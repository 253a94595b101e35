namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Which proxy the web requests of the application go through.
    /// </summary>
    public enum ProxySettingType
    {
        /// <summary>
        /// The proxy of the application configuration; only the default credentials are added.
        /// </summary>
        UseManualSettings = 0,
        Setting = UseManualSettings,

        /// <summary>
        /// The proxy of the system.
        /// </summary>
        UseInternetExplorer = 1,
        WindowSettings = UseInternetExplorer,

        /// <summary>
        /// The proxy entered in the options.
        /// </summary>
        UseCustom = 2,
        Custom = UseCustom
    }
}
