using System;

namespace Daldevel.RemoteDesktopManager
{
    public class DataSourceSettings
    {
        /// <summary>
        /// A data source without settings of its own lets the client in and allows what its policies can refuse.
        /// </summary>
        public DataSourceSettings()
        {
            AllowAccessAndroidRDM = true;
            AllowAttachments = true;
            AllowClipboardPassword = true;
            AllowConnectionLogs = true;
            AllowConnectionStates = true;
            AllowCredentialRepositoryInPrivateVault = true;
            AllowDatasourceDomainVariable = true;
            AllowDatasourcePasswordVariable = true;
            AllowDatasourceUsernameVariable = true;
            AllowLocalPasswordTemplates = true;
            AllowLocalSpecificSettings = true;
            AllowLocalTemplates = true;
            AllowLogCommentsEditing = true;
            AllowOfflineCaching = true;
            AllowOfflineEdit = true;
            AllowOfflineMode = true;
            AllowRevealPassword = true;
            AllowRightsPropagationByRole = true;
            AllowSendKeyPassword = true;
            AllowSharedTemplates = true;
            AllowShortcuts = true;
            AllowUserSpecificSettings = true;
            AllowVirtualGroups = true;
        }

        public bool AllowAccessAndroidRDM { get; set; }

        public bool AllowAttachments { get; set; }

        public bool AllowClipboardPassword { get; set; }

        public bool AllowConnectionLogs { get; set; }

        public bool AllowConnectionStates { get; set; }

        public bool AllowCredentialRepositoryInPrivateVault { get; set; }

        public bool AllowDatasourceDomainVariable { get; set; }

        public bool AllowDatasourcePasswordVariable { get; set; }

        public bool AllowDatasourceUsernameVariable { get; set; }

        public bool AllowLocalPasswordTemplates { get; set; }

        public bool AllowLocalSpecificSettings { get; set; }

        public bool AllowLocalTemplates { get; set; }

        public bool AllowLogCommentsEditing { get; set; }

        public bool AllowOfflineCaching { get; set; }

        public bool AllowOfflineEdit { get; set; }

        public bool AllowOfflineMode { get; set; }

        public bool AllowRevealPassword { get; set; }

        public bool AllowRightsPropagationByRole { get; set; }

        public bool AllowSendKeyPassword { get; set; }

        public bool AllowSharedTemplates { get; set; }

        public bool AllowShortcuts { get; set; }

        public DefaultBoolean AllowSubConnection { get; set; }

        public bool AllowUserSpecificSettings { get; set; }

        public bool AllowVirtualGroups { get; set; }

        public bool AutoLockOnIdle { get; set; }

        public bool AutoLockOnMinimize { get; set; }

        public int AutoLockTimeOut { get; set; }

        public bool CheckMinimalVersion { get; set; }

        public string ConnectionCacheID { get; set; }

        public string ConnectionUnsafePassword { get; set; }

        public string DBID { get; set; }

        public TwoFactorAuthenticationType DefaultTwoFactorAuthentication { get; set; }

        public bool DisableAutoUpdate { get; set; }

        public bool DisableDataSourcePassword { get; set; }

        public bool DisableDragAndDrop { get; set; }

        public bool DisableLocalFavorites { get; set; }

        public bool DisableLocalPassword { get; set; }

        public bool DisablePasswordVariable { get; set; }

        public bool DisablePrivateVault { get; set; }

        public bool DisableRdmAgentAndJump { get; set; }

        public bool DisableSharedFavorites { get; set; }

        public bool DisableSharedPassword { get; set; }

        public bool DisableStackTrace { get; set; }

        public bool DisableToolPassword { get; set; }

        public bool DisableUserSpecificSettingsPassword { get; set; }

        public bool EnableConnectionAfterExpiration { get; set; }

        public bool EnableSynchronizationByNonAdministrators { get; set; }

        public string[] ExcludedTypes { get; set; }

        public bool ForceApplicationGoogleAuthentification { get; set; }

        public bool ForceApplicationPasswordWindows { get; set; }

        public bool ForceDataSourceTwoFactor { get; set; }

        public bool HideRegistration { get; set; }

        public string IntelligentCacheID { get; set; }

        public bool IsLockedDownByDefault { get; set; }

        public string JumpSerial { get; set; }

        public DataSourceLicense[] Licenses { get; set; }

        public bool LoadCredentialsInSessions { get; set; }

        public bool LoadSessionToolInSessions { get; set; }

        public string MaximalMacVersionMessage { get; set; }

        public OfflineMode OfflineMode { get; set; }

        public int OfflineModeExpiration { get; set; }

        public int PasswordClipboard { get; set; }

        public int PasswordHistory { get; set; }

        public PasswordPwnedUsage PasswordPwnedUsage { get; set; }

        public PromptForOfflinePassword PromptForOfflinePassword { get; set; }

        public string PVMInstallerPath { get; set; }

        public string PVMMinimalVersion { get; set; }

        public string RDMInstallerPath { get; set; }

        public string RDMMinimalVersion { get; set; }

        public bool ResolveCredentialsInOverview { get; set; }

        public string SecurityProviderName { get; set; }

        public string SecurityProviderSettings { get; set; }

        public string Serial { get; set; }

        public int SSHSessionRecordingType { get; set; }

        public string SystemMessage { get; set; }

        public bool UseLegacySecurity { get; set; }

        public bool IsExludedType(string id)
        {
            return ExcludedTypes != null && Array.IndexOf(ExcludedTypes, id) > -1;
        }
    }
}
