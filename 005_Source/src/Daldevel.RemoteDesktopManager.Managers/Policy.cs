namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The policies an administrator sets on the machine (see <see cref="PolicyManager"/>); each one is off by default.
    /// </summary>
    public class Policy
    {
        public bool DisableAnalytics { get; set; }

        public bool DisableMyPersonalCredentials { get; set; }

        public bool EnableConnectionAfterExpiration { get; set; }

        public bool EnableMergeCredentialListWithSessions { get; set; }

        public bool EnableMergeSessionToolListWithSessions { get; set; }

        public bool ForceLogin { get; set; }

        /// <summary>
        /// The offline mode the policy allows; <see cref="RemoteDesktopManager.OfflineMode.Default"/> leaves it to the data source.
        /// </summary>
        public OfflineMode OfflineMode { get; set; }
    }
}
