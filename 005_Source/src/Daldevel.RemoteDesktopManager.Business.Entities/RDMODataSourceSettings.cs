namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// The settings of an online data source as the server returns them, with its entries when they changed.
    /// </summary>
    public class RDMODataSourceSettings
    {
        /// <summary>
        /// The settings serialized as a DataSourceSettings; the other properties are used when it is empty.
        /// </summary>
        public string Settings { get; set; }

        #region Entries

        public bool IncludeConnections { get; set; }

        public RDMOConnectionInfo[] Connections { get; set; }

        public string ConnectionCacheID { get; set; }

        public string IntelligentCacheID { get; set; }

        public byte[] Version { get; set; }

        #endregion

        #region Permissions

        public bool AllowAttachments { get; set; }

        public bool AllowClipboardPassword { get; set; }

        public bool AllowConnectionLogs { get; set; }

        public bool AllowConnectionStates { get; set; }

        public bool AllowCredentialRepositoryInPrivateVault { get; set; }

        public bool AllowDatasourceDomainVariable { get; set; }

        public bool AllowDatasourcePasswordVariable { get; set; }

        public bool AllowDatasourceUsernameVariable { get; set; }

        public bool AllowLocalSpecificSettings { get; set; }

        public bool AllowLogCommentsEditing { get; set; }

        public bool AllowOfflineCaching { get; set; }

        public bool AllowOfflineEdit { get; set; }

        public bool AllowOfflineMode { get; set; }

        public bool AllowRevealPassword { get; set; }

        public bool AllowRightsPropagationByRole { get; set; }

        public bool AllowSendKeyPassword { get; set; }

        public bool AllowShortcuts { get; set; }

        public bool AllowUserSpecificSettings { get; set; }

        public bool UseLegacySecurity { get; set; }

        public bool DisableAutoUpdate { get; set; }

        public bool DisableDataSourcePassword { get; set; }

        public bool DisableDragAndDrop { get; set; }

        public bool DisableLocalPassword { get; set; }

        public bool DisablePasswordVariable { get; set; }

        public bool DisablePrivateVault { get; set; }

        public bool DisableRdmAgentAndJump { get; set; }

        public bool DisableSharedFavorites { get; set; }

        public bool DisableSharedPassword { get; set; }

        public bool DisableToolPassword { get; set; }

        public bool DisableUserSpecificSettingsPassword { get; set; }

        public bool EnableConnectionAfterExpiration { get; set; }

        public bool EnableSynchronizationByNonAdministrators { get; set; }

        public string ConnectionUnsafePassword { get; set; }

        public bool ForceApplicationPasswordWindows { get; set; }

        public bool ResolveCredentialsInOverview { get; set; }

        public bool HideRegistration { get; set; }

        public string[] ExcludedTypes { get; set; }

        #endregion

        #region Lock and offline

        public int AutoLockTimeOut { get; set; }

        public bool AutoLockOnIdle { get; set; }

        public bool AutoLockOnMinimize { get; set; }

        public int OfflineModeExpiration { get; set; }

        public int PasswordClipboard { get; set; }

        public int PasswordHistory { get; set; }

        public int SSHSessionRecordingType { get; set; }

        #endregion

        #region Server

        public bool CheckMinimalVersion { get; set; }

        public string RDMInstallerPath { get; set; }

        public string RDMMinimalVersion { get; set; }

        public string PVMInstallerPath { get; set; }

        public string PVMMinimalVersion { get; set; }

        public string SecurityProviderName { get; set; }

        public string SecurityProviderSettings { get; set; }

        public string SystemMessage { get; set; }

        public string Serial { get; set; }

        public string JumpSerial { get; set; }

        #endregion
    }
}
