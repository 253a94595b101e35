namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The choices made when a new database is created, applied to its first settings.
    /// </summary>
    public class CreateDatabaseSettings
    {
        public bool AllowLocalPasswordTemplates { get; set; }

        public bool AllowLocalTemplates { get; set; }

        public bool AllowSubConnection { get; set; }

        public bool AllowVirtualGroups { get; set; }

        public bool EnablePwnedCheckByDefault { get; set; }

        public bool IsLockedDownByDefault { get; set; }

        public bool UseLegacySecurity { get; set; }
    }
}
