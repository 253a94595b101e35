using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Xml.Serialization;
using Core.Graphics;
using Daldevel.Analytics.EventInfos.DataSource;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Results;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Base of every connection data source: the settings a data source is saved with, its sub data sources
    /// (security, log, attachments, states, to-dos, handbook, information) and the operations a caller runs on it.
    /// </summary>
    [Serializable]
    public abstract partial class BaseConnectionDataSource : IConnectionDataSource, IDisposable
    {
        #region Fields

        private static readonly byte[] minVersion = new byte[8];
        private static readonly byte[] maxVersion = Enumerable.Repeat((byte)0xFF, 8).ToArray();

        [NonSerialized]
        private AttachmentSubDataSource attachment;
        [NonSerialized]
        private HandbookSubDataSource handbook;
        [NonSerialized]
        private InformationSubDataSource information;
        [NonSerialized]
        private LogSubDataSource log;
        [NonSerialized]
        private SecuritySubDataSource security;
        [NonSerialized]
        private StateSubDataSource state;
        [NonSerialized]
        private TodoSubDataSource todo;

        [NonSerialized]
        private DataSourceSettings dataSourceSettings;
        [NonSerialized]
        private DataSourceUserSettings userSettings;
        [NonSerialized]
        private DataSourceFilters filters;

        private int batchCount;
        private string dbid;
        private string description;
        private bool isOffline;
        private bool isReadOnly;
        private OfflineMode offlineMode;
        [NonSerialized]
        private OfflineEngine offlineEngine;
        private SessionCachingType sessionCachingType;

        #endregion

        #region Constructor

        protected BaseConnectionDataSource()
        {
            ID = Guid.NewGuid();
        }

        #endregion

        #region Static

        /// <summary>The lowest connection cache version (nothing cached yet).</summary>
        public static byte[] MinVersion
        {
            get { return (byte[])minVersion.Clone(); }
        }

        /// <summary>The highest connection cache version.</summary>
        public static byte[] MaxVersion
        {
            get { return (byte[])maxVersion.Clone(); }
        }

        public static bool DoRemove(List<Connection> connections, Connection connection)
        {
            if (connections == null || connection == null)
                return false;

            return connections.RemoveAll(c => c != null && c.ID == connection.ID) > 0;
        }

        public static bool OriginalCompare(string original, string value)
        {
            if (string.IsNullOrEmpty(original) && string.IsNullOrEmpty(value))
                return true;

            return string.Equals(original, value, StringComparison.Ordinal);
        }

        public static bool OriginalCompare(SecureString original, SecureString value)
        {
            return OriginalCompare(ToInsecureString(original), ToInsecureString(value));
        }

        private static string ToInsecureString(SecureString value)
        {
            if (value == null || value.Length == 0)
                return string.Empty;

            IntPtr ptr = Marshal.SecureStringToGlobalAllocUnicode(value);
            try
            {
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }

        #endregion

        #region Properties

        public Guid ID { get; set; }

        public string Name { get; set; }

        public virtual string Description
        {
            get { return string.IsNullOrEmpty(description) ? Name : description; }
            set { description = value; }
        }

        public bool IsDefault { get; set; }

        public string RepositoryID { get; set; }

        [XmlIgnore]
        public RepositoryEntity Repository { get; set; }

        public bool AlwaysAskForPassword { get; set; }

        public bool AutoGoOffline { get; set; }

        public int AutoRefreshInterval { get; set; }

        public bool PromptForOfflineMode { get; set; }

        public PingOnlineMethod PingOnlineMethod { get; set; }

        public BackupConnectionType BackupConnectionType { get; set; }

        public string OnlineBackupDataSourceName { get; set; }

        public ClearTextPasswordMode ClearTextPasswordMode { get; set; }

        public PrivateVaultConnectionType PrivateVaultConnectionType { get; set; }

        public string PrivateVaultFileName { get; set; }

        public bool PrivateVaultPromptForMasterKeyPassword { get; set; }

        public string PrivateVaultMasterKeyPassword { get; set; }

        public Guid PersonalDataSourceID { get; set; }

        public string LastSystemMessage { get; set; }

        public TwoFactorInfo TwoFactorInfo { get; set; }

        public virtual string DBID
        {
            get { return dbid; }
            set { dbid = value; }
        }

        public virtual OfflineMode OfflineMode
        {
            get { return offlineMode; }
            set { offlineMode = value; }
        }

        public virtual SessionCachingType SessionCachingType
        {
            get { return sessionCachingType; }
            set { sessionCachingType = value; }
        }

        [XmlIgnore]
        public virtual bool IsReadOnly
        {
            get { return isReadOnly; }
            set { isReadOnly = value; }
        }

        [XmlIgnore]
        public virtual bool IsLogged { get; set; }

        [XmlIgnore]
        public virtual bool UserCancelled { get; set; }

        [XmlIgnore]
        public string ConnectionCacheID { get; set; }

        [XmlIgnore]
        public byte[] ConnectionCacheVersion { get; set; }

        [XmlIgnore]
        public bool IsOfflineCacheDirty { get; set; }

        /// <summary>The state of the offline copy, read from it the first time it is needed.</summary>
        [XmlIgnore]
        public OfflineEngine OfflineEngine
        {
            get { return offlineEngine ?? (offlineEngine = OfflineManager.ReadOfflineEngine(this) ?? new OfflineEngine()); }
            set { offlineEngine = value; }
        }

        [XmlIgnore]
        public bool HasPromptedForMasterKey { get; set; }

        [XmlIgnore]
        public bool HasVerifiedPromptForOfflineMode { get; set; }

        [XmlIgnore]
        public bool IsTwoFactorChecked { get; set; }

        [XmlIgnore]
        public bool IsTwoFactorLocked { get; set; }

        [XmlIgnore]
        public bool HasTwoFactorConfigured
        {
            get { return TwoFactorInfo != null && TwoFactorInfo.IsConfigured; }
        }

        [XmlIgnore]
        public bool EnableDebugCachingDurationData { get; set; }

        /// <summary>Set while the data source is switching back from offline to online.</summary>
        [XmlIgnore]
        public bool IsGoingOnline { get; set; }

        /// <summary>True when the data source was set offline, or when it is the current data source and the application works offline.</summary>
        [XmlIgnore]
        public bool IsOffline
        {
            get
            {
                if (isOffline)
                    return true;

                BaseConnectionDataSource current = DataSourceManager.DataSource;
                return current != null && current.ID == ID && OfflineManager.IsOffline;
            }
            set
            {
                if (isOffline == value)
                    return;

                isOffline = value;
                OfflineChanged();
            }
        }

        [XmlIgnore]
        public bool IsOnline
        {
            get { return !IsOffline; }
        }

        [XmlIgnore]
        public bool IsInBatch
        {
            get { return batchCount > 0; }
        }

        [XmlIgnore]
        public DataSourceFilters Filters
        {
            get { return filters ?? (filters = new DataSourceFilters()); }
        }

        [XmlIgnore]
        public DataSourceUserSettings UserSettings
        {
            get { return userSettings ?? (userSettings = new DataSourceUserSettings()); }
            set { userSettings = value; }
        }

        /// <summary>Upgrades the schema of a database data source; null for the other data sources.</summary>
        [XmlIgnore]
        public DatabaseUpdater Upgrader { get; protected set; }

        #endregion

        #region Descriptive properties (overridden by each data source)

        [XmlIgnore]
        public abstract DataSourceType DataSourceType { get; }

        [XmlIgnore]
        public virtual DataSourceUsage DataSourceUsage
        {
            get { return default(DataSourceUsage); }
        }

        [XmlIgnore]
        public virtual DataSourceCategory DataSourceCategory
        {
            get { return default(DataSourceCategory); }
        }

        [XmlIgnore]
        public virtual DataSourceCategoryDetail DataSourceCategoryDetail
        {
            get { return default(DataSourceCategoryDetail); }
        }

        [XmlIgnore]
        public virtual string TypeName
        {
            get { return GetType().Name; }
        }

        [XmlIgnore]
        public virtual string SvgName
        {
            get { return null; }
        }

        [XmlIgnore]
        public virtual IImage ImageSmall
        {
            get { return null; }
        }

        [XmlIgnore]
        public virtual IImage ImageLarge
        {
            get { return null; }
        }

        [XmlIgnore]
        public virtual IImage DashboardImageLarge
        {
            get { return ImageLarge; }
        }

        [XmlIgnore]
        public virtual DateTime CurrentUtcTime
        {
            get { return DateTime.UtcNow; }
        }

        [XmlIgnore]
        public virtual bool AllowCustomImageDefaultValue
        {
            get { return true; }
        }

        [XmlIgnore]
        public virtual bool AllowDataSourceSettingsHistory
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool AuthenticationWithActiveDirectory
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool AuthenticationWithAzureAD
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool BackupEnabled
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool CachingEnabled
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool DefaultSettingsRequired
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool IsAdvancedDataSource
        {
            get { return false; }
        }

        /// <summary>An enterprise data source is an advanced (shared) one; such data sources require the enterprise edition.</summary>
        [XmlIgnore]
        public virtual bool IsEnterpriseDataSource
        {
            get { return IsAdvancedDataSource; }
        }

        [XmlIgnore]
        public virtual bool IsAutoRefreshSupported
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool IsCustomOffline
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool IsCustomOfflineModeAvailable
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool IsDataSourceSettingsSupported
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool IsDeprecated
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool IsExpired
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool IsIndexRebuildSupported
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool IsServerBackupSupported
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool NeedsAutoRefresh
        {
            get { return IsAutoRefreshSupported && AutoRefreshInterval > 0; }
        }

        [XmlIgnore]
        public virtual bool SupportBackup
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool SupportDataSourceInfoHtml
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool SupportDatabaseDiagnostic
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool SupportDynamicRootCreation
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool SupportEntryExpiringNotification
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool SupportHandbookPageSummaries
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool SupportIntelligentCaching
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool SupportLastUsageLogs
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool SupportLogOff
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool SupportMasterKey
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool SupportMultiVaultSearch
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool SupportOfflineMode
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool SupportPAM
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool SupportPackDataSource
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool SupportPingOnline
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool SupportRemoteCommandsThroughDataSource
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool SupportRoamingSettings
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool SupportServerCacheReset
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool SupportTimeBasedAccess
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool SupportValidateToken
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool SupportVirtualFolders
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool SupportsChildGroupRename
        {
            get { return true; }
        }

        #endregion

        #region Sub data sources

        [XmlIgnore]
        public AttachmentSubDataSource Attachment
        {
            get { return attachment ?? (attachment = Attach(CreateAttachmentSubDataSource())); }
        }

        [XmlIgnore]
        public HandbookSubDataSource Handbook
        {
            get { return handbook ?? (handbook = Attach(CreateHandbookSubDataSource())); }
        }

        [XmlIgnore]
        public InformationSubDataSource Information
        {
            get { return information ?? (information = Attach(CreateInformationSubDataSource())); }
        }

        [XmlIgnore]
        public LogSubDataSource Log
        {
            get { return log ?? (log = Attach(CreateLogSubDataSource())); }
        }

        [XmlIgnore]
        public SecuritySubDataSource Security
        {
            get { return security ?? (security = Attach(CreateSecuritySubDataSource())); }
        }

        [XmlIgnore]
        public StateSubDataSource State
        {
            get { return state ?? (state = Attach(CreateStateSubDataSource())); }
        }

        [XmlIgnore]
        public TodoSubDataSource Todo
        {
            get { return todo ?? (todo = Attach(CreateTodoSubDataSource())); }
        }

        protected virtual AttachmentSubDataSource CreateAttachmentSubDataSource()
        {
            return new AttachmentSubDataSource();
        }

        protected virtual HandbookSubDataSource CreateHandbookSubDataSource()
        {
            return new HandbookSubDataSource();
        }

        protected virtual InformationSubDataSource CreateInformationSubDataSource()
        {
            return new InformationSubDataSource();
        }

        protected virtual LogSubDataSource CreateLogSubDataSource()
        {
            return new LogSubDataSource();
        }

        protected virtual SecuritySubDataSource CreateSecuritySubDataSource()
        {
            return new SecuritySubDataSource();
        }

        protected virtual StateSubDataSource CreateStateSubDataSource()
        {
            return new StateSubDataSource();
        }

        protected virtual TodoSubDataSource CreateTodoSubDataSource()
        {
            return new TodoSubDataSource();
        }

        private T Attach<T>(T subDataSource) where T : SubDataSource
        {
            if (subDataSource != null)
                subDataSource.Parent = this;

            return subDataSource;
        }

        /// <summary>Forgets the sub data sources, they are created again on their next use.</summary>
        protected void ResetSubDataSources()
        {
            attachment = null;
            handbook = null;
            information = null;
            log = null;
            security = null;
            state = null;
            todo = null;
        }

        #endregion

        #region Connections

        public virtual Connection[] GetConnections()
        {
            return new Connection[0];
        }

        public virtual Connection[] GetConnectionsWithMultiVaultFilter(Guid[] vaultIDs, MultiVaultSearchItemParameters searchParameters)
        {
            return GetConnections();
        }

        public virtual Connection[] GetSecureConnectionGroups()
        {
            return new Connection[0];
        }

        public virtual ConnectionType[] GetConnectionTypes(Guid[] vaultIDs)
        {
            Connection[] connections = GetConnections();
            if (connections == null)
                return new ConnectionType[0];

            return connections.Where(c => c != null).Select(c => c.ConnectionType).Distinct().ToArray();
        }

        public virtual bool? SaveConnection(Connection connection)
        {
            return null;
        }

        public virtual bool SaveConnections(Connection[] connections)
        {
            if (connections == null)
                return true;

            bool result = true;
            BeginBatch();
            try
            {
                foreach (Connection connection in connections)
                {
                    if (SaveConnection(connection) == null)
                        result = false;
                }
            }
            finally
            {
                EndBatch();
            }

            return result;
        }

        public virtual bool ReSaveConnections(Connection[] connections, DataSourceSettings dataSourceSettings)
        {
            return SaveConnections(connections);
        }

        public virtual bool? RestoreConnections(Connection[] connections)
        {
            return SaveConnections(connections);
        }

        public virtual bool DeleteConnection(Connection connection)
        {
            return false;
        }

        public virtual Connection[] BeforeImportFromFile(Connection[] connections)
        {
            return connections;
        }

        public virtual IEnumerable<Connection> LoadConnectionsFromCustomOfflineFile()
        {
            return new Connection[0];
        }

        public virtual bool? SaveConnectionCustomOffline(Connection connection)
        {
            return SaveConnection(connection);
        }

        public virtual string GetClearTextPassword(Connection connection)
        {
            return connection == null ? string.Empty : connection.HostPassword;
        }

        /// <summary>Keeps the connection overrides of the user; a data source that stores them overrides this.</summary>
        public virtual void SaveConnectionOverrides(string content)
        {
            Security.SetCachedUserOverrides(content);
        }

        public virtual void BeginBatch()
        {
            batchCount++;
        }

        public virtual void EndBatch()
        {
            if (batchCount > 0)
                batchCount--;
        }

        #endregion

        #region Caching

        public virtual bool HasSessionChanged()
        {
            return true;
        }

        public virtual bool HasSecurityChanged()
        {
            return false;
        }

        public virtual bool HasConnectionOverridesChanged()
        {
            return false;
        }

        public bool VersionEqual(byte[] version)
        {
            byte[] current = ConnectionCacheVersion;
            if (current == null || version == null)
                return current == version;

            return current.SequenceEqual(version);
        }

        public virtual byte[] ConvertVersionToBytes(object value)
        {
            if (value == null || value is DBNull)
                return MinVersion;

            if (value is byte[] bytes)
                return bytes;

            byte[] result = BitConverter.GetBytes(Convert.ToInt64(value));
            if (BitConverter.IsLittleEndian)
                Array.Reverse(result);

            return result;
        }

        public virtual object ConvertVersionFromBytes(byte[] bytes)
        {
            return bytes;
        }

        public virtual byte[][] GetServerVersions()
        {
            return new byte[0][];
        }

        public virtual void ResetConnectionCache()
        {
            ConnectionCacheID = null;
            ConnectionCacheVersion = null;
        }

        public virtual void ResetCredentialCache()
        {
        }

        public virtual void ResetServerInfoCache()
        {
        }

        public virtual void RestUserCache()
        {
        }

        public virtual void ResetConnectionOverrides()
        {
            Security.SetCachedUserOverrides(null);
        }

        /// <summary>Marks the offline cache dirty when the data source differs from the one it was made from.</summary>
        public virtual void OfflineCacheDirty(BaseConnectionDataSource original)
        {
            IsOfflineCacheDirty = original == null
                || original.GetType() != GetType()
                || original.ID != ID
                || !OriginalCompare(original.RepositoryID, RepositoryID);
        }

        public virtual List<string> GetOfflineValues()
        {
            return new List<string>();
        }

        public virtual void SetOfflineValues(List<string> values)
        {
        }

        protected virtual void OfflineChanged()
        {
        }

        #endregion

        #region Settings

        public virtual DataSourceSettings GetDataSourceSettings()
        {
            return dataSourceSettings ?? (dataSourceSettings = new DataSourceSettings());
        }

        public virtual DataSourceSettings GetEditDataSourceSettings()
        {
            return GetDataSourceSettings();
        }

        public virtual void SaveDataSourceSettings(DataSourceSettings dataSourceSettings)
        {
            this.dataSourceSettings = dataSourceSettings;
        }

        public virtual DataSourceSettingHistoryEntity[] GetDataSourceSettingHistories()
        {
            return new DataSourceSettingHistoryEntity[0];
        }

        public virtual string GetDataSourceSettingHistoryData(int historyID)
        {
            return null;
        }

        public virtual bool DeleteDataSourceSettingHistory(int historyId)
        {
            return false;
        }

        public virtual string GetUserRoamingSettings(UserRoamingSettingType settingType, string cacheId)
        {
            return null;
        }

        public virtual void SaveUserRoamingSettings(UserRoamingSettingType settingType, string cacheId, string data)
        {
        }

        public virtual IPermissionsProvider GetPermissionsProvider()
        {
            return null;
        }

        public virtual void SavePermissions(IPermissionsProvider permissionsProvider)
        {
        }

        public virtual void SetDefaultSettings()
        {
            if (ID == Guid.Empty)
                ID = Guid.NewGuid();
        }

        /// <summary>Copies the settings of this data source to <paramref name="dataSource"/>.</summary>
        public virtual void Assign(BaseConnectionDataSource dataSource)
        {
            if (dataSource == null)
                return;

            dataSource.ID = ID;
            dataSource.Name = Name;
            dataSource.description = description;
            dataSource.dbid = dbid;
            dataSource.IsDefault = IsDefault;
            dataSource.RepositoryID = RepositoryID;
            dataSource.AlwaysAskForPassword = AlwaysAskForPassword;
            dataSource.AutoGoOffline = AutoGoOffline;
            dataSource.AutoRefreshInterval = AutoRefreshInterval;
            dataSource.PromptForOfflineMode = PromptForOfflineMode;
            dataSource.PingOnlineMethod = PingOnlineMethod;
            dataSource.BackupConnectionType = BackupConnectionType;
            dataSource.OnlineBackupDataSourceName = OnlineBackupDataSourceName;
            dataSource.ClearTextPasswordMode = ClearTextPasswordMode;
            dataSource.PrivateVaultConnectionType = PrivateVaultConnectionType;
            dataSource.PrivateVaultFileName = PrivateVaultFileName;
            dataSource.PrivateVaultPromptForMasterKeyPassword = PrivateVaultPromptForMasterKeyPassword;
            dataSource.PrivateVaultMasterKeyPassword = PrivateVaultMasterKeyPassword;
            dataSource.PersonalDataSourceID = PersonalDataSourceID;
            dataSource.LastSystemMessage = LastSystemMessage;
            dataSource.TwoFactorInfo = TwoFactorInfo;
            dataSource.offlineMode = offlineMode;
            dataSource.sessionCachingType = sessionCachingType;
        }

        public virtual BaseConnectionDataSource Clone()
        {
            var clone = (BaseConnectionDataSource)Activator.CreateInstance(GetType());
            Assign(clone);
            return clone;
        }

        public virtual bool ShouldSerializeTwoFactorInfo()
        {
            return false;
        }

        public virtual string GetDataSourceFileName()
        {
            return null;
        }

        public virtual BaseConnectionDataSource CreatePrivateVaultDataSource()
        {
            if (PrivateVaultConnectionType == PrivateVaultConnectionType.DaldevelOnlineDrive)
            {
                return Kernel.DataSourceService.CreatePrivateVaultXmlDataSource(this);
            }

            return new PrivateVaultXmlConnectionDataSource
            {
                Name = Name,
                FileName = PrivateVaultFileName,
                PromptForMasterKeyPassword = PrivateVaultPromptForMasterKeyPassword
            };
        }

        #endregion

        #region Licenses

        public SaveDataRowResult AddOrUpdateLicense(DataSourceLicense license)
        {
            if (license == null)
                return SaveDataRowResult.Error;

            BaseResultEntity result = SaveLicense(new[] { license });
            return result != null && result.Result == SaveResult.Success ? SaveDataRowResult.Success : SaveDataRowResult.Error;
        }

        /// <summary>Deletes a licence from the data source; a data source that stores none refuses.</summary>
        public virtual bool DeleteLicense(DataSourceLicense license)
        {
            return false;
        }

        /// <summary>Saves licences in the data source; a data source that stores none refuses.</summary>
        protected virtual BaseResultEntity SaveLicense(DataSourceLicense[] licenses)
        {
            return null;
        }

        #endregion

        #region Login

        public virtual bool Initialize()
        {
            return true;
        }

        public virtual bool Authenticate()
        {
            return true;
        }

        public virtual void Login()
        {
            IsLogged = true;
        }

        public virtual void Logoff(bool resetCredentials = true)
        {
            IsLogged = false;
            ResetSubDataSources();

            if (resetCredentials)
                ClearCredentials();
        }

        public virtual void ClearCredentials()
        {
            IsLogged = false;
        }

        public virtual void DisableDataSourcePassword()
        {
        }

        /// <summary>Forgets the security provider the data source encrypts its entries with.</summary>
        public virtual void ClearSecurityProvider()
        {
        }

        public virtual bool ValidateToken()
        {
            return IsLogged;
        }

        public virtual bool UnlockTwoFactor(bool ignoreTwoFactorChecked = false)
        {
            return false;
        }

        public virtual bool PromptForTwoFactorBeforeGoingOffline()
        {
            return false;
        }

        public virtual TwoFactorInfo GetResolvedTwoFactorInfo()
        {
            return TwoFactorInfo;
        }

        public virtual bool PingOnline()
        {
            return true;
        }

        public virtual void BeforeUnselect()
        {
        }

        public virtual void Tick()
        {
        }

        public virtual void Dispose()
        {
            ResetSubDataSources();
        }

        #endregion

        #region Migration

        public virtual void Migrate()
        {
        }

        public virtual bool CanMigrateDataSource()
        {
            return false;
        }

        public virtual bool MigrateStandardEdition()
        {
            return false;
        }

        public virtual EditionMigrationFileInformation GetMigrationInformation()
        {
            return null;
        }

        /// <summary>A standard-edition file can be migrated when it exists and is not the destination already.</summary>
        public bool CanMigrateStandardFile(string sourceFilePath, string destinationFilePath)
        {
            if (string.IsNullOrEmpty(sourceFilePath) || string.IsNullOrEmpty(destinationFilePath))
                return false;

            if (!System.IO.File.Exists(sourceFilePath))
                return false;

            return !string.Equals(System.IO.Path.GetFullPath(sourceFilePath), System.IO.Path.GetFullPath(destinationFilePath), StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region Server

        public virtual BackupJobEntity GetBackupJob()
        {
            return null;
        }

        public virtual BaseResultEntity SaveBackupJob(BackupJobEntity backupJobEntity)
        {
            return null;
        }

        public virtual BackupLogEntity[] GetDatabaseBackupLogs(BackupJobEntity backupJobEntity)
        {
            return new BackupLogEntity[0];
        }

        public virtual void BackupNow()
        {
        }

        public virtual DataSourceEventInfo GetEventInfo(int numberOfConnections)
        {
            return null;
        }

        public virtual DataTable GetDiagnosticDataRAW()
        {
            return null;
        }

        public virtual string CreateDataSourceAnalysis()
        {
            return string.Empty;
        }

        public virtual string GetErrorMessageInformation()
        {
            return string.Format("{0}: {1}", TypeName, Name);
        }

        public virtual string GetConnectionErrorMessage(Exception exception, bool includeGenericMessage = true)
        {
            return exception == null ? string.Empty : exception.Message;
        }

        public virtual string[] PrepareIndexRebuild()
        {
            return new string[0];
        }

        public virtual bool IndexRebuild(int index)
        {
            return false;
        }

        public virtual void ExecuteBatchRemoteCommands(RemoteCommandBatchContext batch)
        {
            throw new NotSupportedException();
        }

        public virtual T ExecuteRemoteCommand<T, U>(string commandName, ConnectionContext context, U parameter)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Database parameters

        /// <summary>Value of a GUID parameter: the GUID, or <paramref name="emptyValue"/> (DBNull when null) for an empty GUID.</summary>
        public virtual object GetGuidValue(Guid value, object emptyValue = null)
        {
            if (value == Guid.Empty)
                return emptyValue ?? DBNull.Value;

            return value;
        }

        public object GetGuidValue(Guid? value, object emptyValue = null)
        {
            return GetGuidValue(value ?? Guid.Empty, emptyValue);
        }

        public object GetGuidValue(string value, object emptyValue = null)
        {
            Guid guid;
            return GetGuidValue(Guid.TryParse(value, out guid) ? guid : Guid.Empty, emptyValue);
        }

        /// <summary>A command running <paramref name="sql"/> on the connection.</summary>
        public virtual IDbCommand CreateDbCommand(string sql, IDbConnection dbConnection)
        {
            IDbCommand command = dbConnection.CreateCommand();
            command.CommandText = sql;
            return command;
        }

        #endregion

        #region Diagnostics

        public void LogError(Exception exception, bool showError)
        {
            if (exception == null)
                return;

            if (showError)
                LogManager.LogError(exception);
            else
                LogManager.LogSilentError(exception);
        }

        public IDisposable CreateDebugStopwatch()
        {
            return DebugStopwatchManager.Create(GetType().Name);
        }

        public IDisposable StartDebugStopwatch()
        {
            return CreateDebugStopwatch();
        }

        #endregion
    }
}
