namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Where an entry's access for a right comes from.
    /// </summary>
    public class InheritedRoleInfo
    {
        /// <summary>
        /// The entry whose setting applies; null when the default applies.
        /// </summary>
        public Connection Connection { get; set; }

        public SecurityRoleOverride RoleOverride { get; set; }
    }
}
