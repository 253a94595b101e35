namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The settings the application is configured with.
    /// </summary>
    public static class ConfigurationManager
    {
        /// <summary>
        /// The language used when the user chooses none ("System"), as LocalizationHelper falls back to it.
        /// </summary>
        public static string FallbackLanguage => "en";
    }
}
