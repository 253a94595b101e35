namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The group policy settings in force (see <see cref="Managers.PolicyManager"/>); each one is off by default.
    /// </summary>
    public class PolicyInformation
    {
        public bool DisableAnalytics { get; set; }

        public bool DisableMyPersonalCredentials { get; set; }

        public bool EnableConnectionAfterExpiration { get; set; }

        public bool EnableMergeCredentialListWithSessions { get; set; }

        public bool EnableMergeSessionToolListWithSessions { get; set; }

        public bool ForceLogin { get; set; }

        public OfflineMode OfflineMode { get; set; }
    }
}
