namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Whether the user may use password templates: local ones (in the options) and shared ones (in the data source).
    /// </summary>
    public static class PasswordTemplateManager
    {
        public static bool HasAccess => HasLocalAccess || HasSharedAccess;

        public static bool HasLocalAccess => TemplateManager.IsLocalPasswordTemplateSupported;

        /// <summary>
        /// Shared password templates are kept by the advanced data sources.
        /// </summary>
        public static bool HasSharedAccess => DataSourceManager.DataSource != null && DataSourceManager.IsAdvancedDataSource;
    }
}
