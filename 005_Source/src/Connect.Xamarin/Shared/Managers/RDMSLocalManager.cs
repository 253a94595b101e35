/*
 * Gives an administration console a security manager and a log-message manager, both backed by one
 * SQL Server data source built from a server instance's settings. Most operations forward to that
 * data source or to its Security and Log sub-sources. The instance supplies the feature switches,
 * authentication modes, version, email settings and template folder. Capability properties are
 * mostly fixed answers; some follow the instance's authentication flags, and four need the
 * instance version to be at least 3.10. Security providers are chosen through a static table of
 * initializers keyed by provider name. User saves and password resets can send templated SMTP mail
 * after the store reports success, and administrative changes are written as audit entries tagged
 * with the data source ID.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Models;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services.Resources;
using Daldevel.Server.ApiWrapper.Contract.Response;
using Daldevel.Server.ApiWrapper.Contract.Response.PasswordHub;
using Daldevel.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Security.Cryptography.X509Certificates;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Every instance member reads the Instance and _dataSource set by the constructor. Members
    /// other than the static helpers therefore assume the constructor has run and Dispose has not,
    /// since Dispose sets _dataSource to null.
    /// </summary>
    public class RDMSLocalManager : ISecurityManager, ILogMessageManager, IDisposable
    {
        private const string UserEmailInvite = "UserEmailInvite";
        /// <summary>
        /// Resource key looked up in BusinessResources, with the user's culture, to build the
        /// subject of the welcome email.
        /// </summary>
        private const string WelcomeGeneric = "WelcomeGeneric";

        /// <summary>
        /// Maps a security provider name to the routine that initializes a newly created provider
        /// of that name. GetSecurityProvider treats a name with no entry here the same as a
        /// provider that failed to initialize.
        /// </summary>
        private static readonly Dictionary<string, Func<ISecurityProvider, IConnectionDataSource, string, bool>> SecurityProviderActionConfiguration;
        /// <summary>
        /// Backing lookup for GetAppSetting; a name not present in it reads as an empty string.
        /// </summary>
        private readonly Dictionary<string, string> RDMSConfigs = new Dictionary<string, string>();
        private SQLServerConnectionDataSource _dataSource;
        private DPSServerInstanceBase _webServerInstance;

        /// <summary>
        /// Returns an empty array whatever checkWithDomain is. UpdateRepositoryRoles passes this
        /// result on as its role list.
        /// </summary>
        public RoleEntity[] GetAllRoles(bool checkWithDomain = false)
        {
            return new RoleEntity[0];
        }

        public void InitializeDirectoryServicesQueryParameters()
        {

        }

        /// <summary>
        /// Fills the provider table once per type. Dictionary.Add throws on a repeated key, so
        /// every ProviderName used below must be distinct or the type initializer fails and the
        /// class cannot be used.
        /// </summary>
        static RDMSLocalManager()
        {
            //Get list of provider
            SecurityProviderActionConfiguration = new Dictionary<string, Func<ISecurityProvider, IConnectionDataSource, string, bool>>();

            // The four plain providers receive their stored settings string unchanged through
            // InitializeSecurityProvider.
            SecurityProviderActionConfiguration.Add(BasicSecurityProvider.ProviderName, (provider, ds, configuration) => InitializeSecurityProvider(provider, ds, configuration));
            SecurityProviderActionConfiguration.Add(NoSecurityProvider.ProviderName, (provider, ds, configuration) => InitializeSecurityProvider(provider, ds, configuration));
            SecurityProviderActionConfiguration.Add(CertificateSecurityProvider.ProviderName, (provider, ds, configuration) => InitializeSecurityProvider(provider, ds, configuration));
            SecurityProviderActionConfiguration.Add(DefaultSecurityProvider.ProviderName, (provider, ds, configuration) => InitializeSecurityProvider(provider, ds, configuration));

            // The two shared-password providers first deserialize their settings string into a
            // configuration object of the matching kind, then have the business service configure
            // the provider.
            SecurityProviderActionConfiguration.Add(SharedPasswordSecurityProviderLegacy.ProviderName, (provider, ds, configuration) => ConfigureSharedPasswordProviderLegacy(provider, ds, configuration));
            SecurityProviderActionConfiguration.Add(SharedPasswordSecurityProvider.ProviderName, (provider, ds, configuration) => ConfigureSharedPasswordProvider(provider, ds, configuration));
        }

        /// <summary>
        /// Deserializes the settings string into a SharedPasswordSecurityProviderConfiguration and
        /// returns the business service's success flag, which GetSecurityProvider uses to decide
        /// whether to return the provider.
        /// </summary>
        private static bool ConfigureSharedPasswordProvider(ISecurityProvider sp, IConnectionDataSource cnx, string config)
        {
            var spConfig = SerializationManager.LoadObjectFromString<SharedPasswordSecurityProviderConfiguration>(config, false);
            return BusinessManager.SecurityProviderService.ConfigureClientSharedPasswordProvider(sp, cnx, spConfig, false);
        }

        /// <summary>
        /// Same steps as ConfigureSharedPasswordProvider, but with the legacy configuration type
        /// and the legacy service call.
        /// </summary>
        private static bool ConfigureSharedPasswordProviderLegacy(ISecurityProvider sp, IConnectionDataSource cnx, string config)
        {
            var spConfig = SerializationManager.LoadObjectFromString<SharedPasswordSecurityProviderConfigurationLegacy>(config, false);
            return BusinessManager.SecurityProviderService.ConfigureClientSharedPasswordProviderLegacy(sp, cnx, spConfig, false);
        }

        /// <summary>
        /// Turns any exception thrown by provider.Initialize into a logged debug entry and a false
        /// result. A failing provider then takes the same null-returning path in
        /// GetSecurityProvider as a provider that reports failure.
        /// </summary>
        private static bool InitializeSecurityProvider(ISecurityProvider provider, IConnectionDataSource ds, string settings)
        {
            try
            {
                return provider.Initialize(ds, settings);
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex, false);
                return false;
            }
        }



        /// <summary>
        /// Builds the data source from the instance's Azure flag, physical path and connection
        /// string, in RDMS mode. The connection string is forced so the data source does not
        /// resolve one itself.
        /// </summary>
        public RDMSLocalManager(DPSServerInstanceBase instance)
        {
            Instance = instance;
            _dataSource = new SQLServerConnectionDataSource() { SqlAzure = instance.IsSqlAzure, WebAppPhysicalPath = instance.PhysicalPath, IsRDMSMode = true, ForceConnectionString = instance.ConnectionString };

            // Registers this manager as the data source's security manager override. The cast on
            // the next line throws InvalidCastException unless Security is a
            // SQLServerSecuritySubDataSource; after the cast, user passwords default to the Sha256
            // format.
            this._dataSource.SetSecurityManagerOverride(this);
            ((SQLServerSecuritySubDataSource)_dataSource.Security).DefaultUserEntityPasswordFormat = UserEntityPasswordFormat.Sha256;
        }

        public SQLServerConnectionDataSource DataSource
        {
            get
            {
                return _dataSource;
            }
        }

        public DataSourceType DataSourceType
        {
            get
            {
                return _dataSource.DataSourceType;
            }
        }

        /// <summary>
        /// Reads the stored data source settings on every access. It falls back to
        /// TwoFactorAuthenticationType.None when no settings are returned.
        /// </summary>
        public TwoFactorAuthenticationType DefaultTwoFactorAuthentication
        {
            get
            {
                var cnxSettings = this.GetDataSourceSettings();

                return cnxSettings != null ? cnxSettings.DefaultTwoFactorAuthentication : TwoFactorAuthenticationType.None;
            }
        }

        /// <summary>
        /// The setter is private and only the constructor assigns it, so the instance stays fixed
        /// for the manager's lifetime.
        /// </summary>
        public DPSServerInstanceBase Instance
        {
            get
            {
                return _webServerInstance;
            }
            private set
            {
                _webServerInstance = value;
            }
        }

        public bool IsActiveDirectoryRoleSupported
        {
            get
            {
                return this.Instance.AuthenticationWithDomain;
            }
        }

        /// <summary>
        /// True only when the instance version parses to 3.10 or later. An empty version gives
        /// false, while a version string that Version cannot parse throws. The same check drives
        /// three other capability properties.
        /// </summary>
        public bool IsApplicationAccessSupported
        {
            get
            {
                //Not supported in older DPS version
                return this.IsVersionGreaterOrEqualThenString("3.10", false);
            }
        }

        public bool IsAutoCreateDomainUserNoneRepositorySupported
        {
            get
            {
                return this.IsVersionGreaterOrEqualThenString("3.10", false);
            }
        }

        public bool IsAzureMFASupported
        {
            get
            {
                return true;
            }
        }

        public bool IsContainedDatabaseUserSupported
        {
            get
            {
                return false;
            }
        }

        public bool IsCreateDatabaseLoginSupported
        {
            get
            {
                return true;
            }
        }

        public bool IsCustomRoleSupported
        {
            get
            {
                return true;
            }
        }

        public bool IsDataSourceExpired
        {
            get
            {
                return false;
            }
        }

        public bool IsDisableUserSupported
        {
            get
            {
                return true;
            }
        }

        public bool IsDPSConsole
        {
            get
            {
                return true;
            }
        }

        public bool IsEmailNotificationSupported
        {
            get
            {
                return true;
            }
        }

        public bool IsEntryExpiringNotificationSupported
        {
            get
            {
                return this.Instance.IsEntryExpiringNotificationSupported;
            }
        }

        public bool IsFixSqlLoginSupported
        {
            get
            {
                return true;
            }
        }

        public bool IsGetRepositoryNameSupported
        {
            get
            {
                return true;
            }
        }

        public bool IsJobTitleSupported
        {
            get
            {
                return true;
            }
        }

        public bool IsLicensesSupported
        {
            get
            {
                return false;
            }
        }

        public bool IsLoginEmailAllowed
        {
            get
            {
                return this.Instance.AllowLoginEmail;
            }
        }

        /// <summary>
        /// A negative MaxUserCount means no limit. Otherwise this queries the user count on each
        /// access: with a limit of 10, 9 users give false and 10 or more give true, and a limit of
        /// 0 always gives true.
        /// </summary>
        public bool IsMaximumUserReached
        {
            get
            {
                if (this.Instance.MaxUserCount < 0)
                {
                    return false;
                }
                else if (this.GetUserCount() < this.Instance.MaxUserCount)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public bool IsRadiusSupported
        {
            get
            {
                return true;
            }
        }

        public bool IsRepositorySupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Password reset is offered for membership or database authentication and for no other
        /// mode.
        /// </summary>
        public bool IsResetPasswordAllowed
        {
            get
            {
                return (this.Instance.AuthenticationWithMembership ? true : this.Instance.AuthenticationWithDatabase);
            }
        }

        public bool IsRoleSupported
        {
            get
            {
                return this.Instance.AuthenticationWithDomain;
            }
        }

        public bool IsSecurityHistorySupported
        {
            get
            {
                return true;
            }
        }

        public bool IsSQLWindowsAuthenticationSupported
        {
            get
            {
                return false;
            }
        }

        public bool IsTlsOptionSupported
        {
            get
            {
                return false;
            }
        }

        public bool IsTwilioSupported
        {
            get
            {
                return true;
            }
        }

        public bool IsTwoFactorSupported
        {
            get
            {
                return true;
            }
        }

        public bool IsUnlockUsersSupported
        {
            get
            {
                return true;
            }
        }

        public bool IsUserEmailInviteSupported
        {
            get
            {
                //Not supported in older DPS version
                return this.IsVersionGreaterOrEqualThenString("3.10", false);
            }
        }

        /// <summary>
        /// Delegates to the security sub-source rather than to the instance flags.
        /// </summary>
        public bool IsUserLicenceTypeModeSupported
        {
            get
            {
                return this.DataSource.Security.IsUserLicenceTypeModeSupported;
            }
        }

        public bool IsUserMustChangePasswordAtNextLogonSupported
        {
            get
            {
                return this.IsVersionGreaterOrEqualThenString("3.10", false);
            }
        }

        /// <summary>
        /// Follows IsUserProfileSupported, so it is true whenever profiles are.
        /// </summary>
        public bool IsUserProfilePhoneNumbersSupported
        {
            get
            {
                return this.IsUserProfileSupported;
            }
        }

        public bool IsUserProfileSupported
        {
            get
            {
                return true;
            }
        }

        public bool IsUserRenameSupported
        {
            get
            {
                return true;
            }
        }

        public bool IsVascoSupported
        {
            get
            {
                return true;
            }
        }

        public bool IsWebApiHelpPageSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// True when either domain or local-machine authentication is enabled on the instance.
        /// </summary>
        public bool IsWindowsAuthenticationSupported
        {
            get
            {
                return this.Instance.AuthenticationWithDomain ? true : this.Instance.AuthenticationWithLocalMachine;
            }
        }


        public bool IsWindowsAutoAuthenticationSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// When no settings are returned, this defaults to true, the opposite of what
        /// DefaultTwoFactorAuthentication falls back to.
        /// </summary>
        public bool UseLegacySecurity
        {
            get
            {
                DataSourceSettings settings = this.GetDataSourceSettings();
                return settings != null ? settings.UseLegacySecurity : true;
            }
        }


        public bool DeleteGroupInfo(Guid groupInfoID)
        {
            return _dataSource.Security.DeleteGroupInfo(groupInfoID);
        }

        public bool DeleteLicense(DataSourceLicense license)
        {
            return _dataSource.DeleteLicense(license);
        }

        public bool DeleteRepository(Guid repositoryID, Guid? newRepositoryID)
        {
            return _dataSource.Security.DeleteRepository(repositoryID, newRepositoryID);
        }

        public bool DeleteRole(RoleEntity role)
        {
            return _dataSource.Security.DeleteRole(role);
        }

        public bool DeleteUser(UserEntity user)
        {
            return _dataSource.Security.DeleteUser(user);
        }

        /// <summary>
        /// Disposes the data source and clears the field, so a second Dispose does nothing. Any
        /// later call that uses _dataSource meets a null reference.
        /// </summary>
        public void Dispose()
        {
            var dataSource = this._dataSource;
            if (dataSource != null)
            {
                this._dataSource.Dispose();
                this._dataSource = null;
            }
        }

        public bool FixSqlLogin(UserEntity user)
        {
            return _dataSource.Security.FixSqlLogin(user);
        }

        public GroupInfoEntity[] GetAllGroupInfos()
        {
            return _dataSource.Security.GetGroupInfos();
        }

        public RepositoryEntity[] GetAllRepositories()
        {
            return _dataSource.Security.GetRepositories(true);
        }

        public UserEntity[] GetAllUsers(bool useCache = true)
        {
            return _dataSource.Security.GetUsers();
        }

        /// <summary>
        /// Uses ContainsKey before the indexer, so a missing name gives an empty string instead of
        /// a KeyNotFoundException.
        /// </summary>
        public string GetAppSetting(string configName)
        {
            if (!RDMSConfigs.ContainsKey(configName))
                return string.Empty;
            return RDMSConfigs[configName];
        }

        public DataSourceSettings GetDataSourceSettings()
        {
            return _dataSource.GetDataSourceSettings();
        }

        /// <summary>
        /// Returns an empty array, never null, when either the settings or their license list is
        /// null, so callers can enumerate the result directly.
        /// </summary>
        public DataSourceLicense[] GetLicenses()
        {
            var settings = this.GetDataSourceSettings();

            var result = settings?.Licenses;

            if (result == null)
            {
                result = new DataSourceLicense[0];
            }

            return result;
        }

        public LicenseAssignmentEntity[] GetLicenseUsers(string serial)
        {
            return _dataSource.Security.GetLicenseUsers(serial);
        }

        /// <summary>
        /// Returns the same list as GetAllRepositories; no per-user filtering happens here.
        /// </summary>
        public RepositoryEntity[] GetMyRepositories()
        {
            return this.GetAllRepositories();
        }

        /// <summary>
        /// Fetches the full role list on every call and hands it to the sub-source alongside the
        /// repository ID. The three methods below do the same with the full user list.
        /// </summary>
        public RepositoryAssignmentEntity[] GetRepositoryRoles(Guid repositoryId)
        {
            return _dataSource.Security.GetRepositoryRoles(repositoryId, _dataSource.Security.GetRoles());
        }

        public RepositoryAssignmentEntity[] GetRepositoryUsers(Guid repositoryId)
        {
            return _dataSource.Security.GetRepositoryUsers(repositoryId, _dataSource.Security.GetUsers());
        }

        public RoleAssignment[] GetRoleAssignments(Guid roleId)
        {
            return _dataSource.Security.GetRoleAssignments(roleId, _dataSource.Security.GetUsers());
        }

        public SecurityGroupAssignment[] GetSecurityGroupAssignments(Guid securityGroupId)
        {
            return _dataSource.Security.GetSecurityGroupAssignments(securityGroupId, _dataSource.Security.GetUsers());
        }

        /// <summary>
        /// Creates a provider from the stored provider name and runs the table's initializer with
        /// this data source and the stored settings string. It returns null, after logging an
        /// error, when the name has no table entry or the initializer returns false. Null settings
        /// would throw at the first property access.
        /// </summary>
        public ISecurityProvider GetSecurityProvider()
        {
            var settings = this.GetDataSourceSettings();

            var provider = SecurityProviderManager.CreateSecurityProvider(settings.SecurityProviderName);

            // The || short-circuits, so the initializer runs only for names present in the table.
            if (!SecurityProviderActionConfiguration.ContainsKey(provider.Name) || !SecurityProviderActionConfiguration[provider.Name](provider, _dataSource, settings.SecurityProviderSettings))
            {
                var msg = $"[RDM SII]:: GetSecurityProvider:: The data source contains a security provider that is not allowed by this client or {provider.Name} provider failed to initialize, defaulting to basic security";
                LogManager.LogDebug(msg, DebugLevel.Error, false);

                return null;
            }

            return provider;
        }

        public LogMessageEntity[] GetServerLogs(LogServerFilter filter)
        {
            return this._dataSource.Log.GetServerLogs(filter);
        }

        public SubscriptionEntity[] GetSubscriptions(Guid userID)
        {
            return this._dataSource.Security.GetSubscriptions(userID);
        }

        /// <summary>
        /// Never returns null. A stored record is marked as configured; when there is none, a new
        /// unconfigured record with type None is returned, and it is not saved.
        /// </summary>
        public TwoFactorInfo GetTwoFactorInfo(Guid userInfoID)
        {
            TwoFactorInfo result = _dataSource.Security.GetTwoFactorInfo(userInfoID);
            if (result != null)
            {
                result.IsConfigured = true;
                return result;
            }

            result = new TwoFactorInfo();
            result.IsConfigured = false;
            result.AuthenticationType = TwoFactorAuthenticationType.None;

            return result;
        }

        public Guid[] GetUserGroupInfos(Guid userInfoID, bool useCache = true)
        {
            return _dataSource.Security.GetUserGroupInfos(userInfoID);
        }

        public IEnumerable<UserListItem> GetUsersList(bool useCache = true)
        {
            return _dataSource.Security.GetUsersList();
        }

        public string[] GetUsersLocked()
        {
            return _dataSource.Security.GetUsersLocked();
        }

        public Guid[] GetUsersWithSubscription(bool useCache = true)
        {
            return _dataSource.Security.GetUsersWithSubscription();
        }

        /// <summary>
        /// True only when the settings view holds exactly one row, while IsAppSettingSaved accepts
        /// any positive count. Any exception, including a failure to open the connection, gives
        /// false. The finally block disposes the connection on both paths.
        /// </summary>
        public bool IsAppSettingExists()
        {
            System.Data.IDbConnection dbConnection = this._dataSource.CreateDbConnection(null);
            bool result;
            try
            {
                dbConnection.Open();
                result = (this._dataSource.ExecuteScalar<int>("SELECT COUNT(*) FROM dbo.vwApp_Settings") == 1);
            }
            catch
            {
                result = false;
            }
            finally
            {
                if (dbConnection != null)
                {
                    dbConnection.Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// True when the settings view holds at least one row. Errors give false, the same as an
        /// empty view.
        /// </summary>
        public bool IsAppSettingSaved()
        {
            System.Data.IDbConnection dbConnection = this._dataSource.CreateDbConnection(null);
            bool result;
            try
            {
                dbConnection.Open();

                if (this._dataSource.ExecuteScalar<int>("SELECT COUNT(*) FROM dbo.vwApp_Settings") <= 0)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }
            finally
            {
                if (dbConnection != null)
                {
                    dbConnection.Dispose();
                }
            }
            return result;
        }

        public bool IsRepositoryEmpty(Guid repositoryID)
        {
            return _dataSource.Security.IsRepositoryEmpty(repositoryID);
        }

        /// <summary>
        /// Writes a server-event information entry whose message holds the export file path,
        /// formatted into a localized resource string.
        /// </summary>
        public void LogEncryptionKeysExported(string saveFile)
        {
            var msg = string.Format(MsgResources.EncryptionKeyExportedToFileX, saveFile);
            var log = new LogServerInfo(BusinessResources.LogMessage_EncryptionKeysExported, msg, LogMessageCategory.ServerEvent, LogMessageType.Information, this._dataSource.ID);
            _dataSource.Log.LogToServer(log);
        }

        /// <summary>
        /// Each audit method here ignores a null entity and tags the entry with the data source ID
        /// as the session ID, followed by the entity's name.
        /// </summary>
        public void LogGroupAdded(GroupInfoEntity groupInfo)
        {
            if (groupInfo != null)
            {
                var sessionID = _dataSource.ID;
                _dataSource.Log.LogAdministrationAudit(new LogAdministrationAuditInfo(sessionID.ToString(), ConnectionLogMessage.GroupAdded, groupInfo.Name));
            }
        }

        public void LogGroupDeleted(GroupInfoEntity groupInfo)
        {
            if (groupInfo != null)
            {
                var sessionID = _dataSource.ID;
                _dataSource.Log.LogAdministrationAudit(new LogAdministrationAuditInfo(sessionID.ToString(), ConnectionLogMessage.GroupDeleted, groupInfo.Name));
            }
        }

        public void LogGroupEdited(GroupInfoEntity groupInfo)
        {
            if (groupInfo != null)
            {
                var sessionID = _dataSource.ID;
                _dataSource.Log.LogAdministrationAudit(new LogAdministrationAuditInfo(sessionID.ToString(), ConnectionLogMessage.GroupEdited, groupInfo.Name));
            }
        }

        /// <summary>
        /// The three license log methods differ only in the message code passed to
        /// LogLicenseAction, which records the license serial.
        /// </summary>
        public void LogLicenseAdded(DataSourceLicense license)
        {
            this.LogLicenseAction(license, ConnectionLogMessage.LicenseAdded);
        }

        public void LogLicenseDeleted(DataSourceLicense license)
        {
            this.LogLicenseAction(license, ConnectionLogMessage.LicenseDeleted);
        }

        public void LogLicenseEdited(DataSourceLicense license)
        {
            this.LogLicenseAction(license, ConnectionLogMessage.LicenseEdited);
        }

        public void LogRepositoryAdded(RepositoryEntity repository)
        {
            this.LogRepositoryAction(repository, ConnectionLogMessage.RepositoryAdded);
        }

        public void LogRepositoryDeleted(RepositoryEntity repository)
        {
            this.LogRepositoryAction(repository, ConnectionLogMessage.RepositoryDeleted);
        }
        public void LogRepositoryEdited(RepositoryEntity repository, ConnectionLogMessage logMessage)
        {
            this.LogRepositoryAction(repository, ConnectionLogMessage.RepositoryModified);
        }
        /// <summary>
        /// Forwards to the two-argument overload, which writes a RepositoryModified entry for the
        /// repository's name.
        /// </summary>
        public void LogRepositoryEdited(RepositoryEntity repository)
        {
            LogRepositoryEdited(repository, ConnectionLogMessage.RepositoryAdded);
        }

        /// <summary>
        /// Roles are logged by their UserSecurity.Name, so a role without UserSecurity throws here.
        /// </summary>
        public void LogRoleAdded(RoleEntity role)
        {
            if (role != null)
            {
                var sessionID = _dataSource.ID;
                _dataSource.Log.LogAdministrationAudit(new LogAdministrationAuditInfo(sessionID.ToString(), ConnectionLogMessage.RoleAdded, role.UserSecurity.Name));
            }
        }

        public void LogRoleDeleted(RoleEntity role)
        {
            if (role != null)
            {
                var sessionID = _dataSource.ID;
                _dataSource.Log.LogAdministrationAudit(new LogAdministrationAuditInfo(sessionID.ToString(), ConnectionLogMessage.RoleDestroyed, role.UserSecurity.Name));
            }
        }

        public void LogRoleEdited(RoleEntity role)
        {
            if (role != null)
            {
                var sessionID = _dataSource.ID;
                _dataSource.Log.LogAdministrationAudit(new LogAdministrationAuditInfo(sessionID.ToString(), ConnectionLogMessage.RoleChanged, role.UserSecurity.Name));
            }
        }

        /// <summary>
        /// Writes the given text as a server-event information entry under the upgrade-server
        /// title. Unlike the audit methods, it has no null check.
        /// </summary>
        public void LogUpgradeServer(string message)
        {
            var log = new LogServerInfo(BusinessResources.LogMessage_UpgradeServer, message, LogMessageCategory.ServerEvent, LogMessageType.Information, _dataSource.ID);
            _dataSource.Log.LogToServer(log);
        }

        /// <summary>
        /// details is passed through to the audit entry; the other user log methods omit it.
        /// </summary>
        public void LogUserAdded(UserEntity user, string details = null)
        {
            if (user != null)
            {
                var sessionID = _dataSource.ID;
                _dataSource.Log.LogAdministrationAudit(new LogAdministrationAuditInfo(sessionID.ToString(), ConnectionLogMessage.UserAdded, user.UserSecurity.Name, details));
            }
        }

        public void LogUserDeleted(UserEntity user)
        {
            if (user != null)
            {
                var sessionID = _dataSource.ID;
                _dataSource.Log.LogAdministrationAudit(new LogAdministrationAuditInfo(sessionID.ToString(), ConnectionLogMessage.UserDeleted, user.UserSecurity.Name));
            }
        }

        public void LogUserEdited(UserEntity user)
        {
            if (user != null)
            {
                var sessionID = _dataSource.ID;
                _dataSource.Log.LogAdministrationAudit(new LogAdministrationAuditInfo(sessionID.ToString(), ConnectionLogMessage.UserModify, user.UserSecurity.Name));
            }
        }

        public void LogUserResetPassword(UserEntity user)
        {
            if (user != null)
            {
                var sessionID = _dataSource.ID;
                _dataSource.Log.LogAdministrationAudit(new LogAdministrationAuditInfo(sessionID.ToString(), ConnectionLogMessage.UserModifyPassword, user.UserSecurity.Name));
            }
        }

        /// <summary>
        /// True when the instance has no server-side provider configuration, or when that
        /// configuration names a different provider from the data source's settings.
        /// </summary>
        public bool NeedSecurityProviderConfiguration()
        {
            var dsSetting = this.DataSource.GetDataSourceSettings();

            if (this.Instance.ServerSecurityProviderConfiguration != null)
            {
                return dsSetting.SecurityProviderName != this.Instance.ServerSecurityProviderConfiguration.SecurityProviderName;
            }

            return true;
        }

        /// <summary>
        /// Only the two shared-password providers can need a passphrase; any other provider name,
        /// or a blank name, gives false.
        /// </summary>
        public bool NeedSecurityProviderPassphrase()
        {
            var dsSetting = this.DataSource.GetDataSourceSettings();
            var dsProviderName = dsSetting.SecurityProviderName;

            if (!string.IsNullOrWhiteSpace(dsSetting.SecurityProviderName) &&
                (dsProviderName == SharedPasswordSecurityProvider.ProviderName ||
                dsProviderName == SharedPasswordSecurityProviderLegacy.ProviderName))
            {
                // The answer is false only when the server configuration names the same provider
                // and already holds a non-null passphrase; every other case asks for one.
                if (this.Instance.ServerSecurityProviderConfiguration != null)
                {
                    if (dsSetting.SecurityProviderName == this.Instance.ServerSecurityProviderConfiguration.SecurityProviderName)
                        return this.Instance.ServerSecurityProviderConfiguration.Passphrase == null;
                    else
                        return true;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// On a successful reset, this emails the user (when email is enabled) and then writes the
        /// audit entry; a failed reset does neither. If sending the mail throws, the exception
        /// leaves this method before the audit entry is written, although the password has already
        /// changed.
        /// </summary>
        public bool ResetPassword(UserEntity user, string newPassword)
        {
            bool result = _dataSource.Security.ResetPassword(user, newPassword);
            if (result)
            {
                if (this.Instance.EmailEnabled)
                {
                    // A null FirstName falls back to the account's full name. An empty but
                    // non-null FirstName is kept as it is.
                    string fullName = user.UserProfile.FirstName ?? user.UserAccount.FullName;
                    SendEmailUserResetPasswordConfirmation(fullName, user.UserAccount.Email, user.UserProfile.Culture);
                }

                LogUserResetPassword(user);
            }
            return result;
        }

        public SaveDataRowResult SaveGroupInfo(GroupInfoEntity groupInfo)
        {
            return _dataSource.Security.SaveGroupInfo(groupInfo);
        }

        public SaveDataRowResult SaveLicense(DataSourceLicense license)
        {
            return _dataSource.AddOrUpdateLicense(license);
        }

        public SaveDataRowResult SaveRepository(RepositoryEntity repository)
        {
            return _dataSource.Security.SaveRepository(repository);
        }

        public SaveDataRowResult SaveRole(RoleEntity role, Guid[] userGroupInfos, SaveRoleElement saveElement)
        {
            return _dataSource.Security.SaveRole(role, userGroupInfos, saveElement);
        }

        public SaveInfoItem[] SaveSubscriptions(SubscriptionEntity[] subscriptions)
        {
            return _dataSource.Security.SaveSubscriptions(subscriptions);
        }

        /// <summary>
        /// A null info returns true without writing anything. Otherwise the user ID is passed to
        /// the sub-source as a string.
        /// </summary>
        public bool SaveTwoFactorInfo(Guid userInfoID, TwoFactorInfo info)
        {
            if (info == null)
                return true;

            return this._dataSource.Security.SaveTwoFactorInfo(userInfoID.ToString(), info);
        }

        /// <summary>
        /// Mail is sent only after the store returns a non-default result and only when email is
        /// enabled on the instance. A welcome mail goes out for users flagged for an invite who
        /// have a non-blank address. An account-update mail is considered whenever the user existed
        /// before the save.
        /// </summary>
        public SaveDataRowResult SaveUser(UserEntity user, bool editMode, string password, SecuritySubDataSource.SaveUserInfoCustomData customData, Guid[] userGroupInfos, SaveUserElement saveElement)
        {
            this.InitializeDirectoryServicesQueryParameters();

            // Read before the save, so oldUser holds the stored email address as it was before
            // this call changes it.
            UserEntity oldUser = this._dataSource.Security.GetUser(user.UserSecurity.ID);

            SaveDataRowResult result = _dataSource.Security.SaveUser(user, editMode, password, customData, userGroupInfos, saveElement);

            // Any value other than the type's default counts as a completed save for the purpose
            // of sending mail; the result is returned unchanged either way.
            if (result != default(SaveDataRowResult))
            {
                if (this.Instance.EmailEnabled)
                {
                    if (user.SendEmailInvite)
                    {
                        if (!string.IsNullOrWhiteSpace(user.UserAccount.Email))
                        {
                            SendEmailWelcome(user);
                        }
                    }

                    // SendEmailAccountUpdate sends only when the old and new addresses differ. For
                    // example, changing from a@x to b@x mails both addresses, while an unchanged
                    // address sends nothing.
                    if (oldUser != null)
                    {
                        string fullName = user.UserProfile.FirstName ?? user.UserAccount.FullName;
                        SendEmailAccountUpdate(fullName, oldUser.UserAccount.Email, user.UserAccount.Email, user.UserProfile.Culture);
                    }
                }
            }

            return result;
        }

        public void SetResetTwoFactor(string userID, bool resetTwoFactor)
        {
            _dataSource.Security.SetResetTwoFactor(userID, resetTwoFactor);
        }

        /// <summary>
        /// Builds the list in a fixed order: domain, DPS server, local, database, Azure AD. Each
        /// type is included only when its authentication flag is on, so no flags give an empty
        /// array.
        /// </summary>
        public ServerUserType[] SupportedServerUserTypes()
        {
            var types = new List<ServerUserType>();

            if (this.Instance.AuthenticationWithDomain)
            {
                types.Add(ServerUserType.DomainUser);
            }

            if (this.Instance.AuthenticationWithMembership)
            {
                types.Add(ServerUserType.DPSServerUser);
            }

            if (this.Instance.AuthenticationWithLocalMachine)
            {
                types.Add(ServerUserType.LocalUser);
            }

            if (this.Instance.AuthenticationWithDatabase)
            {
                types.Add(ServerUserType.DatabaseUser);
            }

            if (this.Instance.AuthenticationWithAzureAD)
            {
                types.Add(ServerUserType.AzureADUser);
            }

            return types.ToArray();
        }

        /// <summary>
        /// Same call as UnlockUsers; both names reach the sub-source's UnlockUsers with the array
        /// unchanged.
        /// </summary>
        public SaveDataRowResult UnlockUser(string[] users)
        {
            return _dataSource.Security.UnlockUsers(users);
        }

        public SaveDataRowResult UnlockUsers(string[] users)
        {
            return _dataSource.Security.UnlockUsers(users);
        }
        /// <summary>
        /// The update methods below pass the full current user list, read fresh, so the sub-source
        /// can resolve assignments against it.
        /// </summary>
        public void UpdateLicenseUsers(string serial, LicenseAssignmentEntity[] itemList)
        {
            _dataSource.Security.UpdateLicenseUsers(serial, itemList, this.GetAllUsers(true));
        }

        public void UpdateRepositoryRoles(Guid repositoryId, IEnumerable<RepositoryAssignmentEntity> itemList)
        {
            _dataSource.Security.UpdateRepositoryRoles(repositoryId, itemList, this.GetAllRoles());
        }

        public void UpdateRepositoryUsers(Guid repositoryId, IEnumerable<RepositoryAssignmentEntity> itemList)
        {
            _dataSource.Security.UpdateRepositoryUsers(repositoryId, itemList, GetAllUsers(true));
        }

        /// <summary>
        /// The sequence is materialized to an array because this sub-source call takes an array,
        /// unlike the other update calls.
        /// </summary>
        public void UpdateRoleUsers(Guid roleId, IEnumerable<RoleAssignment> itemList)
        {
            _dataSource.Security.UpdateRoleUsers(roleId, itemList.ToArray(), GetAllUsers(true));
        }

        public void UpdateSecurityGroupUsers(Guid securityGroupId, IEnumerable<SecurityGroupAssignment> assignments)
        {
            _dataSource.Security.UpdateSecurityGroupUsers(securityGroupId, assignments, GetAllUsers(true));
        }

        public bool UpdateUserName(UserEntity user)
        {
            return _dataSource.Security.UpdateUserName(user);
        }

        /// <summary>
        /// Static validation in RDMSSecuritySubDataSource; it does not touch this manager's data
        /// source.
        /// </summary>
        public bool ValidateUserName(string userName, bool isWindowsAuthentication, bool isNew)
        {
            return RDMSSecuritySubDataSource.Validate(userName, isWindowsAuthentication, isNew);
        }

        /// <summary>
        /// Loads the .html form of the template and replaces the web application name tag with the
        /// instance's full application name. The reset-password mail skips this method and so keeps
        /// the tag as it is.
        /// </summary>
        private string GetEmailHTMLTemplate(string templateFileName, string cultureCode)
        {
            return GetEmailTemplate(templateFileName, cultureCode, true).Replace(MailMessageConstant.WebApplicationNameTag, this.Instance.WebApplicationFullName);
        }
        /// <summary>
        /// Builds the path as TemplateDirectory, then the culture code folder, then the file name
        /// with the HTML or text extension. For example, culture fr-FR and an HTML template resolve
        /// to TemplateDirectory/fr-FR/name plus HtmlEnd.
        /// </summary>
        private string GetEmailTemplate(string templateFileName, string cultureCode, bool isHtml = true)
        {
            var defaultFilePath = Daldevel.Utils.FileUtils.Combine(this.Instance.TemplateDirectory, cultureCode);

            var testCurrentFilePath = Daldevel.Utils.FileUtils.Combine(defaultFilePath, templateFileName);

            if (isHtml)
            {
                testCurrentFilePath += MailMessageConstant.HtmlEnd;
            }
            else
            {
                testCurrentFilePath += MailMessageConstant.TxtEnd;
            }

            // A missing file gives an empty template, so the later string.Format produces an empty
            // body instead of throwing.
            if (File.Exists(testCurrentFilePath))
            {
                return File.ReadAllText(testCurrentFilePath);
            }

            return string.Empty;
        }

        private int GetUserCount()
        {
            return this._dataSource.Security.GetUserCount();
        }

        /// <summary>
        /// Ignores a null license and records the license's Serial under the given message code.
        /// </summary>
        private void LogLicenseAction(DataSourceLicense license, ConnectionLogMessage message)
        {
            if (license != null)
            {
                var sessionID = _dataSource.ID;
                _dataSource.Log.LogAdministrationAudit(new LogAdministrationAuditInfo(sessionID.ToString(), message, license.Serial));
            }
        }
        /// <summary>
        /// Ignores a null repository and records the repository's Name under the given message
        /// code.
        /// </summary>
        private void LogRepositoryAction(RepositoryEntity repository, ConnectionLogMessage message)
        {
            if (repository != null)
            {
                var sessionID = _dataSource.ID;
                _dataSource.Log.LogAdministrationAudit(new LogAdministrationAuditInfo(sessionID.ToString(), message, repository.Name));
            }
        }

        /// <summary>
        /// Sends only when the addresses differ. Note the argument swap: the new address becomes
        /// the recipient and the old address is passed as oldMail.
        /// </summary>
        private void SendEmailAccountUpdate(string id, string oldEmail, string newEmail, string cultureCode)
        {
            if (oldEmail != newEmail)
            {
                SendEmailUpdateAccountConfirmation(id, newEmail, oldEmail, cultureCode);
            }
        }
        private void SendEmailUserResetPasswordConfirmation(string fullName, string recipient, string cultureCode)
        {
            this.SendEmailResetUserPasswordConfirmation(fullName, recipient, cultureCode);
        }

        /// <summary>
        /// Uses the same credentials template as the account-update mail, filled with the name, a
        /// localized site label and a localized visit-site message.
        /// </summary>
        private void SendEmailResetUserPasswordConfirmation(string id, string recipient, string cultureCode)
        {
            string TemplateTxtToParse = GetEmailTemplate(MailMessageConstant.UserCredentialsFileName,
                                                         cultureCode,
                                                         true);

            string subject = $"{MailMessageConstant.EmailSubject} - " +
                             $"{BusinessResources.ResourceManager.GetString("MailSubject_ResetUserPasswordConfirmation", GetCultureOrInvariant(cultureCode))}";

            string siteName = BusinessResources.ResourceManager.GetString("MailMessage_WebSite", GetCultureOrInvariant(cultureCode));
            string urlMessage = MsgResources.ResourceManager.GetString("EmailMessageVisitDPS", GetCultureOrInvariant(cultureCode));
            // Templates are composite format strings using {0} to {2}. Any higher index, or an
            // unescaped literal brace, makes string.Format throw FormatException.
            var strBody = String.Format(TemplateTxtToParse, id, siteName, urlMessage);

            // The body is built even when no recipient is given; in that case nothing is sent.
            if (!string.IsNullOrEmpty(recipient))
            {
                MailMessage message = new MailMessage(Instance.EmailSendAs, recipient, subject, strBody);
                message.IsBodyHtml = true;
                SendEmail(message);
            }
        }


        /// <summary>
        /// Fills the invite template with the display name, the login name and the instance URL.
        /// The subject is the WelcomeGeneric resource in the user's culture. The caller has already
        /// checked that the address is not blank.
        /// </summary>
        private void SendEmailWelcome(UserEntity user)
        {
            var TemplateHTMLToParse = GetEmailHTMLTemplate(MailMessageConstant.UserEmailInviteFileName, user.UserProfile.Culture);
            string id = user.UserProfile.FirstName ?? user.UserAccount.FullName;
            var emailMessage = string.Format(TemplateHTMLToParse, id, user.UserSecurity.Name, this.Instance.Url);

            MailMessage message = new MailMessage(Instance.EmailSendAs, user.UserAccount.Email, BusinessResources.ResourceManager.GetString(WelcomeGeneric, GetCultureOrInvariant(user.UserProfile.Culture)), emailMessage);
            message.IsBodyHtml = true;
            SendEmail(message);
        }

        /// <summary>
        /// The CultureInfo constructor throws on a null or unknown name. Both cases fall back to
        /// the invariant culture, since an empty name produces it, so resource lookups use the
        /// neutral strings.
        /// </summary>
        private static CultureInfo GetCultureOrInvariant(string cultureCode)
        {
            try
            {
                return new CultureInfo(cultureCode);
            }
            catch
            {
                return new CultureInfo(string.Empty);
            }
        }

        /// <summary>
        /// Creates a new SMTP client for each message from the instance's host, port and SSL
        /// setting. Default Windows credentials are turned off, and Send is synchronous, so SMTP
        /// failures surface as exceptions to the caller.
        /// </summary>
        private void SendEmail(MailMessage message)
        {
            var SmtpServer = new SmtpClient(Instance.EmailHost, Instance.EmailPort);
            SmtpServer.UseDefaultCredentials = false;
            SmtpServer.EnableSsl = Instance.EmailEnableSSL;

            // Explicit credentials are attached only when a user name is configured; otherwise the
            // client connects without authenticating.
            if (!String.IsNullOrEmpty(Instance.EmailUserName))
            {
                SmtpServer.Credentials = new System.Net.NetworkCredential(Instance.EmailUserName, Instance.EmailPassword);
            }

            SmtpServer.Send(message);
        }

        /// <summary>
        /// Sends the same message to the new address and then to the old one, each only when
        /// non-empty. Both parties therefore see the change, and an empty old address is skipped.
        /// </summary>
        private void SendEmailUpdateAccountConfirmation(string id, string recipient, string oldMail, string cultureCode)
        {
            var TemplateHTMLToParse = GetEmailTemplate(MailMessageConstant.UserCredentialsFileName, cultureCode);

            //New Culture Info
            CultureInfo culture = GetCultureOrInvariant(cultureCode);

            var subject = $"{MailMessageConstant.EmailSubject} - " +
                $"{BusinessResources.ResourceManager.GetString("MailSubject_UpdateAccountConfirmation", culture)}";

            var urlMessage = MsgResources.ResourceManager.GetString("EmailMessageVisitDPS", culture);

            // NullToEmpty keeps string.Format from throwing when the resource key is missing,
            // since GetString returns null in that case. The old address fills {0} and the new
            // address fills {1}.
            var accountMessage = String.Format(StringUtils.NullToEmpty(BusinessResources.ResourceManager.GetString("MailMessage_GetUsernameNotChangeableByUser", culture)), oldMail, recipient);

            var emailMessage = string.Format(TemplateHTMLToParse, id, accountMessage, urlMessage);

            if (!string.IsNullOrEmpty(recipient))
            {
                MailMessage message = new MailMessage(Instance.EmailSendAs, recipient, subject, emailMessage);
                message.IsBodyHtml = true;
                SendEmail(message);
            }

            if (!string.IsNullOrEmpty(oldMail))
            {
                MailMessage MailToOldAddress = new MailMessage(Instance.EmailSendAs, oldMail, subject, emailMessage);
                MailToOldAddress.IsBodyHtml = true;

                SendEmail(MailToOldAddress);
            }
        }

        /// <summary>
        /// Compares the instance version with the given minimum using System.Version. Either string
        /// being null or empty returns valueIfStringIsEmptyOrNull, while a non-empty string that
        /// cannot be parsed makes the Version constructor throw.
        /// </summary>
        private bool IsVersionGreaterOrEqualThenString(string firstVersionNumber, bool valueIfStringIsEmptyOrNull = false)
        {
            // empty or null strings
            if (string.IsNullOrEmpty(firstVersionNumber))
            {
                return valueIfStringIsEmptyOrNull;
            }

            // empty or null Version
            if (string.IsNullOrEmpty(this.Instance.Version))
            {
                return valueIfStringIsEmptyOrNull;
            }

            // Version compares each part as a number, not as text. Instance version 3.9.2 against
            // 3.10 compares minor 9 with 10 and gives false. 3.10.0 gives true, because a defined
            // build of 0 counts as greater than an undefined one.
            return (new Version(this.Instance.Version) >= new Version(firstVersionNumber));
        }
    }
}
