/*
 * Manages users and security for a repository kept in a SQL Server or Azure SQL database. It
 * answers capability questions, works out the current login name, and creates, renames, resets and
 * deletes users along with their server logins and database principals. It also stores
 * notification subscriptions and two-factor data. Every database call goes through Parent, which
 * creates connections and parameters and runs commands. Most write methods open their own
 * connection and transaction, commit at the end, and roll back and report when an exception is
 * thrown. Login-level statements run on a connection pointed at the master catalog, except for
 * contained database users, which stay in the repository database.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Collections.Generic;
using Daldevel.Utils;
using System.Security;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using SecurityManager = Daldevel.RemoteDesktopManager.Managers.SecurityManager;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{    
    public partial class SQLServerSecuritySubDataSource : DatabaseSecuritySubDataSource
    {
        /// <summary>
        /// Name of the legacy hash algorithm. HashUserPassword and ValidateUserPassword pass the
        /// literal "MD5" themselves rather than reading this constant.
        /// </summary>
        public const string DefaultHashPasswordType = "MD5";
        
        /// <summary>
        /// Stays null until LoadConnectionInfo fills it. A failed load leaves it null, so the next
        /// read of ConnectionProtocol tries the load again.
        /// </summary>
        private string _connectionProtocol;
        /// <summary>
        /// Cached result of the db_owner membership query in IsDatabaseAdministrator. Null means
        /// the query has not yet succeeded on this instance.
        /// </summary>
        private bool? _isRDMDatabaseAdministrator;
        /// <summary>
        /// Filled by LoadConnectionInfo together with _connectionProtocol. Null means the
        /// connection info has not been loaded yet.
        /// </summary>
        private bool? _isConnectionSecured;
        /// <summary>
        /// Cached result of the sysadmin query in IsSystemAdministrator. Like the field above, it
        /// is set only after a successful query and then reused for the life of the instance.
        /// </summary>
        private bool? _IsRDMUserDatabaseAdministrator;
        /// <summary>
        /// Filled by CurrentLoggedUserName. It holds either the SYSTEM_USER result or the
        /// connection user name, and once set it short-circuits later reads.
        /// </summary>
        private string _windowsUserName;
        /// <summary>
        /// Chooses the hashing scheme in HashUserPassword and the value written to the
        /// PasswordFormat column. Changing it affects only passwords saved afterwards; rows already
        /// stored keep their own format.
        /// </summary>
        private UserEntityPasswordFormat _defaultUserEntityPasswordFormat = UserEntityPasswordFormat.Pbkdf2;

        public override bool IsLicensesSupported => false;

        /// <summary>
        /// Prompts for the offline user's password at most three times. Cancelling returns false at
        /// once, and a password that matches the stored offline hash returns true. For example, two
        /// wrong entries followed by a correct one return true on the third pass, while three wrong
        /// entries end the loop and return false.
        /// </summary>
        internal override bool AttemptLogin(SecurityInfo securitiInfo)
        {
            int loginAttempt = 0;
            while (loginAttempt < 3)
            {
                // The dialog is filled in with the offline user name and the resolved database
                // name. The typed password is turned into a SecureString only so it can be checked
                // against the stored offline hash.
                var result = UIService.ShowSQLServerLogin(securitiInfo.OfflineUser, false, Parent.ResolvedDatabase, string.Empty, false, true, false, false);
                if (result.Cancel)
                {
                    return false;
                }

                if (ValidateOfflinePassword(securitiInfo.OfflineHash, StringUtils.ToSecureString(result.Password)))
                {
                    return true;
                }
                    
                // Only failed validations count toward the limit; a cancel never reaches this
                // line.
                loginAttempt++;
            }

            return false;
        }

        #region SqlUtils

        /// <summary>
        /// Builds a connection string from the parent's connection string. With contained false the
        /// catalog is switched to Master, so login statements run at server level. With contained
        /// true the original database is kept, because a contained user exists only inside that
        /// database. Returns an empty string when no builder could be made.
        /// </summary>
        protected string MasterConnectionString(bool contained = false)
        {
            SqlConnectionStringBuilder connctionStringBuilder = null;
            try
            {
                connctionStringBuilder = new SqlConnectionStringBuilder(Parent.ConnectionString);
            }
            catch (ArgumentException)
            {
                // Fallback for strings the builder rejects: when the text contains "Host", that
                // keyword is rewritten to "DataSource" and parsed again. Strings without "Host"
                // leave the builder null.
                if (Parent.ConnectionString.Contains("Host"))
                {
                    connctionStringBuilder = new SqlConnectionStringBuilder(Parent.ConnectionString.Replace("Host", "DataSource"));
                }
            }

            if (connctionStringBuilder != null)
            {
                if (!contained)
                {
                    connctionStringBuilder.InitialCatalog = "Master";
                }
        
                return connctionStringBuilder.ToString();
            }

            return String.Empty;
        }

        #endregion

        #region ISecuritySubDataSource Implemenetation

        /**************** General ****************/

        public override string ConnectionProtocol
        {
            get
            {
                // Loads the connection info lazily on first read. If the load reports failure, an
                // empty string is returned and the field stays null, so the next read retries.
                if (_connectionProtocol == null && !LoadConnectionInfo())
                {
                    return string.Empty;
                }

                return _connectionProtocol;
            }
        }

        /// <summary>
        /// Resolves the user name in priority order. With no parent, the environment user is used.
        /// With a database login, the connection user name is used, or else the configured User.
        /// Next comes a cached Windows name. For integrated or Azure AD Integrated modes, the
        /// offline engine's name or the server's SYSTEM_USER is used. Any other mode uses the
        /// connection user name. Every result except the offline one is passed through variable
        /// expansion.
        /// </summary>
        public override string CurrentLoggedUserName
        {
            get
            {
                SQLServerConnectionDataSource parent = Parent;
                if (parent == null)
                {
                    return VariableManager.ExpandVariables(EnvironmentUtils.UserName);
                }

                // Database-login mode never touches _windowsUserName; the override in
                // ConnectionUserName wins whenever it is not empty.
                if (parent.UseDBLogin)
                {
                    if (string.IsNullOrEmpty(parent.ConnectionUserName))
                    {
                        return VariableManager.ExpandVariables(parent.User);
                    }

                    return VariableManager.ExpandVariables(parent.ConnectionUserName);
                }

                if (!string.IsNullOrEmpty(_windowsUserName))
                {
                    return VariableManager.ExpandVariables(_windowsUserName);
                }

                if (parent.IntegratedSecurity || parent.LoginMode == SqlServerLoginMode.AzureADIntegrated)
                {
                    // While offline the server cannot be queried. The name kept by the offline
                    // engine is preferred, then the local Windows user.
                    if (OfflineManager.IsOffline)
                    {
                        string offlineUserName = OfflineManager.CurrentOfflineEngine.OfflineUserName;
                        if (!string.IsNullOrEmpty(offlineUserName))
                        {
                            return offlineUserName;
                        }

                        return VariableManager.ExpandVariables(SecurityManager.CurrentWindowsUserName);
                    }

                    // Asks the server which account it sees for this connection. A null result
                    // from GetWindowsAccount (an error, for example) leaves the field empty, so
                    // the check below falls back to the local Windows name and the next read
                    // queries again.
                    if (parent.IsOnline)
                    {
                        _windowsUserName = GetWindowsAccount();
                    }

                    if (string.IsNullOrEmpty(_windowsUserName))
                    {
                        return VariableManager.ExpandVariables(SecurityManager.CurrentWindowsUserName);
                    }
                }
                else
                {
                    // For any mode other than integrated or Azure AD Integrated, the connection
                    // user name is cached, so later reads return it from the early check above.
                    _windowsUserName = parent.ConnectionUserName;
                }

                // Falls back to the configured User when the expansion yields null.
                return VariableManager.ExpandVariables(_windowsUserName) ?? parent.User;
            }
        }

        /// <summary>
        /// Public so callers can choose the format before SavePassword or ResetPassword hashes a
        /// password.
        /// </summary>
        public UserEntityPasswordFormat DefaultUserEntityPasswordFormat
        {
            get
            {
                return _defaultUserEntityPasswordFormat;     
            }
            set
            {
                _defaultUserEntityPasswordFormat = value;
            }
        }

        public override bool IsAdministratorChangePasswordAllowed => true;

        public override bool IsAuthenticationTypeSupported => true;

        /// <summary>
        /// Password changes are refused while offline, when SecurityManager disallows them, when
        /// there is no parent, when no connection user name is set, and for the "sa" login. The
        /// comparison is exact and case-sensitive.
        /// </summary>
        public override bool IsChangePasswordAllowed
        {
            get
            {
                if (OfflineManager.IsOffline)
                {
                    return false;
                }

                if (!SecurityManager.IsChangePasswordAllowed)
                {
                    return false;
                }

                SQLServerConnectionDataSource parent = Parent;
                if (parent == null)
                {
                    return false;
                }

                if (string.IsNullOrEmpty(parent.ConnectionUserName))
                {
                    return false;
                }

                if (parent.ConnectionUserName == "sa")
                {
                    return false;
                }

                return true;
            }
        }

        public override bool IsConnectionSecured
        {
            get
            {
                // Same lazy-load pattern as ConnectionProtocol. GetValueOrDefault turns a load
                // that succeeded but left the field null into false.
                if (_isConnectionSecured == null && !LoadConnectionInfo())
                {
                    return false;
                }

                return _isConnectionSecured.GetValueOrDefault();
            }
        }

        public override bool IsConnectionUserOverrideSupported => true;

		/// <summary>
		/// Contained database users are offered only when the parent is an Azure SQL connection.
		/// </summary>
		public override bool IsContainedDatabaseUserSupported => IsSqlAzure;

		public override bool IsCreateDatabaseLoginSupported => true;

		public override bool IsCustomRoleSupported => true;

		/// <summary>
		/// Reports db_owner membership of the current database principal, and only for database
		/// logins. A successful query is cached. An exception is logged silently and returns false
		/// without caching, so a later read queries again. The connection opened here is disposed
		/// in the finally block whether or not the query worked.
		/// </summary>
		public override bool IsDatabaseAdministrator
        {
            get
            {
                if (!this.Parent.UseDBLogin)
                {
                    return false;
                }
                if (this._isRDMDatabaseAdministrator != null)
                {
                    return (bool)this._isRDMDatabaseAdministrator;
                }

                IDbConnection sqlConn = null;

                try
                {
                    sqlConn = this.Parent.CreateDbConnection();
                    Parent.OpenConnection(sqlConn);

                    // Counts role memberships of the caller's database principal in db_owner,
                    // restricted to principals of role type 'R'. Any count above zero means
                    // administrator.
                    int nbRows = (int)this.Parent.ExecuteScalar("SELECT COUNT(member_principal_id) FROM sys.database_role_members WHERE role_principal_id IN ( SELECT principal_id FROM sys.database_principals WHERE type = 'R') AND member_principal_id = DATABASE_PRINCIPAL_ID() AND role_principal_id = DATABASE_PRINCIPAL_ID('db_owner')", sqlConn, null);

                    this._isRDMDatabaseAdministrator = nbRows > 0;
                    return (bool)this._isRDMDatabaseAdministrator;
                }
                catch (Exception ex)
                {
                    LogManager.LogSilentError(ex);
                    return false;
                }
                finally
                {
                    if (sqlConn != null)
                    {
                        sqlConn.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Email notification support depends only on RDMS mode; a missing parent counts as
        /// unsupported.
        /// </summary>
        public override bool IsEmailNotificationSupported => Parent?.IsRDMSMode ?? false;

        public override bool IsFixSqlLoginSupported => true;

        public override bool IsGetRepositoryNameSupported => true;

        public override bool IsHasAccessSupported => true;

        public override bool IsLoginEmailSupported => true;

        /// <summary>
        /// Offline password checks are offered only for SQL logins. Azure AD Interactive, Azure AD
        /// Integrated and Windows modes have no stored password to check, so they return false.
        /// </summary>
        public override bool IsOfflinePasswordValidationSupported
        {
            get
            {
                if (Parent.LoginMode == SqlServerLoginMode.AzureADInteractive || Parent.LoginMode == SqlServerLoginMode.AzureADIntegrated)
                {
                    return false;
                }

                return Parent.LoginMode != SqlServerLoginMode.Windows;
            }
        }

        public override bool IsOfflineTwoFactorSupported => true;

        /// <summary>
        /// Feature flags like this one depend on the schema version reported by Parent.Upgrader.
        /// Here a database at version 2001 returns false and one at 2002 returns true.
        /// </summary>
        public override bool IsPermissionChangedSupported => Parent.Upgrader.DatabaseVersion >= 2002;

        public override bool IsPrivateVaultDatabaseSupported => true;

        public bool IsRDMSMode => Parent?.IsRDMSMode ?? false;

        /// <summary>
        /// Repository notifications need a parent, RDMS mode and schema version 1962 or later. The
        /// version is read from Parent again, not from the local copy.
        /// </summary>
        public override bool IsRepositoryNotificationSupported
        {
            get
            {
                var parent = Parent;
                if (parent == null)
                {
                    return false;
                }

                if (!parent.IsRDMSMode)
                {
                    return false;
                }

                return Parent.Upgrader.DatabaseVersion >= 1962;
            }
        }

        public override bool IsRepositorySupported => true;

        public override bool IsRepositorySwitchSupported => true;

        public override bool IsSQLWindowsAuthenticationSupported => true;

        public override bool IsSupported => true;

        /// <summary>
        /// Reports whether SYSTEM_USER is a member of the sysadmin server role, and only for
        /// database logins. Caching and failure handling match IsDatabaseAdministrator: success is
        /// cached, an error returns false uncached.
        /// </summary>
        public override bool IsSystemAdministrator
        {
            get
            {
                if (!Parent.UseDBLogin)
                {
                    return false;
                }

                if (this._IsRDMUserDatabaseAdministrator != null)
                {
                    return (bool)this._IsRDMUserDatabaseAdministrator;
                }

                IDbConnection sqlConn = null;

                try
                {
                    sqlConn = Parent.CreateDbConnection();
                    Parent.OpenConnection(sqlConn);

                    // The query runs against master.sys.server_principals, so it works whatever
                    // database the connection opens.
                    int nbRows = (int)this.Parent.ExecuteScalar("SELECT COUNT(*) FROM master.sys.server_principals WHERE IS_SRVROLEMEMBER('sysadmin', name) = 1 AND name= SYSTEM_USER", sqlConn, null);

                    this._IsRDMUserDatabaseAdministrator = nbRows > 0;
                    return (bool)this._IsRDMUserDatabaseAdministrator;
                }
                catch (Exception ex)
                {
                    LogManager.LogSilentError(ex);
                    return false;
                }
                finally
                {
                    if (sqlConn != null)
                    {
                        sqlConn.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Repository transfer needs schema version 1979 or later; the check is made again on every
        /// read.
        /// </summary>
        public override bool IsTransferRepositorySupported => Parent.Upgrader.DatabaseVersion >= 1979;

        public override bool IsUserAccountSupported  => true;

        /// <summary>
        /// User licence type mode needs schema version 1981 or later.
        /// </summary>
        public override bool IsUserLicenceTypeModeSupported => Parent.Upgrader.DatabaseVersion >= 1981;

        /// <summary>
        /// Also gates the MustChangePassword column in ResetPassword. That threshold (1808) lies
        /// above the 1806 threshold that adds PasswordFormat, so both columns exist whenever this
        /// returns true.
        /// </summary>
        public override bool IsUserMustChangePasswordAtNextLogonSupported => Parent.Upgrader.DatabaseVersion >= 1808;

        public override bool IsUserProfileJobTitleSupported => true;

        public override bool IsUserProfilePhoneNumbersSupported => true;

        public override bool IsUserProfileSupported => true;

        public override bool IsUserRenameSupported => true;

        public override bool IsUserRoleSupported => true;

        public override bool IsUserTemplateSupported => true;

        /// <summary>
        /// Windows authentication is offered only for non-Azure servers and is false when there is
        /// no parent.
        /// </summary>
        public override bool IsWindowsAuthenticationSupported => Parent != null && !Parent.SqlAzure;

        /// <summary>
        /// The warning lists the login modes that skip the offline password check in
        /// ValidateOfflinePassword. On Azure those are both Azure AD modes; elsewhere it is Windows
        /// mode.
        /// </summary>
        public override string OfflinePasswordValidationWarning
        {
            get
            {
                if (IsSqlAzure)
                {
                    return string.Format(UIResources.lblPromptForCredentialsOfflineWarningDouble, LocalizationManager.GetEnumText(SqlServerLoginMode.AzureADIntegrated), LocalizationManager.GetEnumText(SqlServerLoginMode.AzureADInteractive));
                }

                return string.Format(UIResources.lblPromptForCredentialsOfflineWarningSingle, LocalizationManager.GetEnumText(SqlServerLoginMode.Windows));
            }
        }

        /// <summary>
        /// False when there is no parent or the parent is not marked SqlAzure. Many branches below
        /// choose their SQL on this value.
        /// </summary>
        protected bool IsSqlAzure
        {
            get
            {
                var parent = Parent;
                if (parent == null)
                {
                    return false;
                }
                
                if (!parent.SqlAzure)
                {
                    return false;
                }

                return true;
            }
        }

        #region User

        /// <summary>
        /// Narrows the base parent to the SQL Server data source. It yields null for any other
        /// parent type, which is why several members check it before use.
        /// </summary>
        private SQLServerConnectionDataSource Parent => base.Parent as SQLServerConnectionDataSource;

        /// <summary>
        /// Deletes a user in one repository transaction. The steps are: detach the profile, delete
        /// the security row, mark the account as deleted, delete the profile, drop the database
        /// user, and optionally drop the server login. Any exception rolls back the repository
        /// changes, logs, shows a message and returns false.
        /// </summary>
        public override bool DeleteUser(UserEntity user)
        {
            IDbDataParameter[] sqlParams;

            // Decided before any connection is opened here, because CheckDeleteDBLogin may open
            // its own master connection and ask the user a question.
            bool deleteDBLogin = this.CheckDeleteDBLogin(user);
            using (var sqlConn = Parent.CreateDbConnection())
            {
                Parent.OpenConnection(sqlConn);

                using (IDbTransaction sqlTrans = sqlConn.BeginTransaction())
                {
                    try
                    {
                        string commandStr = null;

                        sqlParams = new[]
                            {
                                Parent.CreateParameter("@AccountID", user.UserAccount.ID)
                            };

                        // Clears the reference first, so no User row still points at the
                        // UserProfile row deleted further down.
                        Parent.ExecuteNonQuery("UPDATE [User] SET UserProfileID = NULL WHERE UserAccountID = @AccountID", sqlTrans, sqlParams);

                        sqlParams = new[]
                            {
                                Parent.CreateParameter("@AccountID", user.UserAccount.ID)
                            };

                        Parent.ExecuteNonQuery("DELETE FROM UserSecurity WHERE ID = @AccountID", sqlTrans, sqlParams);

                        sqlParams = new[]
                            {
                                Parent.CreateParameter("@UserInfoID", SecurityManager.UserInfoID),
                                Parent.CreateParameter("@DeleteAccountID", user.UserAccount.ID)
                            };

                        // The UserAccount row itself is kept. It is stamped with the id of the
                        // user performing the delete, and its time and names are added below.
                        Parent.ExecuteNonQuery("UPDATE UserAccount SET DeleteUserAccountID = @UserInfoID WHERE ID = @DeleteAccountID", sqlTrans, sqlParams);

                        sqlParams = new[]
                            {
                                Parent.CreateParameter("@ID", user.UserProfile.ID)
                            };

                        Parent.ExecuteNonQuery("DELETE FROM UserProfile WHERE ID = @ID", sqlTrans, sqlParams);

                        sqlParams = new IDbDataParameter[]
                            {
                                Parent.CreateParameter("@UserAccountID", user.UserAccount.ID),
                                Parent.CreateParameter("@Now", DateTime.UtcNow),
                                Parent.CreateParameter("@WinUsername", SubDataSource.ToDBString(SecurityManager.CurrentWindowsUserName, 0)),
                                Parent.CreateParameter("@Username", SubDataSource.ToDBString(SecurityManager.CurrentLoggedUserName, 0))
                            };

                        Parent.ExecuteNonQuery("UPDATE UserAccount SET DeleteDateTime = @Now, DeleteWindowsUsername = @WinUsername, DeleteUsername = @Username WHERE ID = @UserAccountID", sqlTrans, sqlParams);

                        // Uses the same name-building rule as user creation, so Azure AD federated
                        // users are dropped under their federated form.
                        string username = GetConnectionUserName(user);

                        // Dropping only a principal that exists lets users that never had one in
                        // this database be deleted without an error.
                        if (DatabaseUserExists(username, sqlTrans))
                        {
                            commandStr = string.Format("DROP USER [{0}]", FormatName(username));
                            Parent.ExecuteNonQuery(commandStr, sqlTrans);
                        }

                        if (deleteDBLogin)
                        {
                            CustomSecurity advanceDef = user.UserSecurity.GetCustomSecurityObject();
                            if (advanceDef == null)
                            {
                                advanceDef = new CustomSecurity();
                            }

                            // For a contained user, masterConn is null and the login drop runs on
                            // the repository connection inside sqlTrans. Otherwise a separate
                            // master connection with its own transaction is used, and that
                            // transaction is committed on its own before sqlTrans commits below.
                            using (var masterConn = advanceDef.ContainedDatabaseUser ? null : Parent.CreateDbConnection(MasterConnectionString(false)))
                            {
                                Parent.OpenConnection(masterConn ?? sqlConn);

                                IDbTransaction masterTrans = masterConn == null ? sqlTrans : masterConn.BeginTransaction();
                                try
                                {
                                    commandStr = string.Format("DROP LOGIN [{0}]", FormatName(username));
                                    Parent.ExecuteNonQuery(commandStr, masterTrans);
                                    if (!advanceDef.ContainedDatabaseUser)
                                    {
                                        masterTrans.Commit();
                                    }
                                }
                                catch (Exception)
                                {
                                    // Only the separate master transaction is rolled back here.
                                    // The rethrow sends control to the outer catch, which rolls
                                    // back sqlTrans.
                                    if (!advanceDef.ContainedDatabaseUser)
                                    {
                                        Parent.Rollback(masterTrans);
                                    }

                                    throw;
                                }
                            }
                        }

                        sqlTrans.Commit();

                        return true;
                    }
                    catch (Exception ex)
                    {
                        Parent.Rollback(sqlTrans);

                        Parent.LogError(ex, true);
                        UIService.ShowValidationMessage(MsgResources.UnableToDeleteTheUserCrLfCrLf + ex.Message);
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// Returns only active subscriptions for that user. The result is null both when none exist
        /// and when the query fails.
        /// </summary>
        public override SubscriptionEntity[] GetSubscriptions(Guid userId)
        {
            return GetSubscriptions(false, userId);
        }

        /// <summary>
        /// Looks up a Custom-type user by name and returns the id, hash, salt, user type and
        /// password format from the first matching row. It returns null when no row matches or when
        /// reading fails; a read failure is logged silently.
        /// </summary>
        public override UserLoginData GetUserLoginData(string userName)
        {
            // Schema 1806 added the PasswordFormat column, so older databases get a query without
            // it.
            string command = Parent.Upgrader.DatabaseVersion >= 1806
                ? "SELECT ID, PasswordHash, Salt, ServerUserType, PasswordFormat FROM UserSecurity WHERE Name = @UserName AND ServerUserType = @UserType"
                : "SELECT ID, PasswordHash, Salt, ServerUserType FROM UserSecurity WHERE Name = @UserName AND ServerUserType = @UserType";

            using (var sqlConn = Parent.CreateDbConnection())
            {
                Parent.OpenConnection(sqlConn);

                var sqlParams = new IDbDataParameter[]
                {
                    Parent.CreateParameter("@UserName", userName),
                    Parent.CreateParameter("@UserType", ServerUserType.Custom)
                };

                using (IDataReader reader = Parent.ExecuteReader(command, sqlConn, sqlParams))
                {
                    try
                    {
                        if (reader.Read())
                        {
                            return new UserLoginData()
                            {
                                UserID = reader.GetGuid(0),
                                PasswordHash = DataReaderUtils.ReadString(reader, 1),
                                Salt = DataReaderUtils.ReadString(reader, 2),
                                ServerUserType = (ServerUserType)DataReaderUtils.ReadInt(reader, 3, 5),
                                PasswordFormat = (UserEntityPasswordFormat)DataReaderUtils.ReadInt(reader, 4, 0)
                            };
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.LogSilentError(ex);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the distinct account ids that own at least one subscription, active or not. On
        /// error it logs and returns null rather than an empty array.
        /// </summary>
        public override Guid[] GetUsersWithSubscription()
        {
            try
            {
                var dataTable = Parent.GetData("SELECT DISTINCT UserAccountID FROM Subscription", null);
                return dataTable.Rows.Cast<DataRow>().Select(i => (Guid) i[0]).ToArray();
            }
            catch (Exception ex)
            {
                Parent.LogError(ex, true);
                return null;
            }
        }

        /// <summary>
        /// Sets a new password. Custom users get a fresh hash in UserSecurity. SQL Server users
        /// without integrated security get an ALTER LOGIN, or an ALTER USER when they are
        /// contained. Every other type or mode returns false without committing, and any exception
        /// rolls back and returns false.
        /// </summary>
        public override bool ResetPassword(UserEntity user, string newPassword)
        {
            var parent = Parent;
            if (parent == null)
            {
                return false;
            }

            CustomSecurity advanceDef = user.UserSecurity.GetCustomSecurityObject();
            if (advanceDef == null)
            {
                advanceDef = new CustomSecurity();
            }

            // Only non-contained SQL Server logins need the master connection. Contained users and
            // Custom users work in the repository database.
            bool useMaster = !advanceDef.ContainedDatabaseUser && user.UserSecurity.ServerUserType == ServerUserType.SQLServerUser;

            using (var sqlConn = parent.CreateDbConnection(null, useMaster))
            {
                Parent.OpenConnection(sqlConn);

                using (IDbTransaction sqlTrans = sqlConn.BeginTransaction())
                {
                    try
                    {
                        ServerUserType userType = user.UserSecurity.ServerUserType;
                        if (userType != ServerUserType.Custom)
                        {
                            if (userType != ServerUserType.SQLServerUser)
                            {
                                return false;
                            }

                            if (advanceDef.IntegratedSecurity)
                            {
                                return false;
                            }

                            // Single quotes in the password are doubled for the string literal,
                            // and the name is bracket-escaped. For example, the password a'b
                            // becomes 'a''b'. The third placeholder picks LOGIN on master and USER
                            // otherwise.
                            string commandStr = string.Format("ALTER {2} [{0}] WITH PASSWORD = '{1}'", FormatName(user.UserSecurity.Name), newPassword.Replace("'", "''"), useMaster ? "LOGIN" : "USER");
                            parent.ExecuteNonQuery(commandStr, sqlTrans);

                            if (IsUserMustChangePasswordAtNextLogonSupported)
                            {
                                var paramsResetPassword = new[]
                                {
                                    Parent.CreateParameter("@ID", user.UserAccount.ID),
                                    Parent.CreateParameter("@MustChangePassword", false)
                                };

                                // With useMaster, sqlTrans belongs to the master connection. The
                                // repository-side flag update therefore runs through Parent
                                // without that transaction, outside sqlTrans.
                                if (useMaster)
                                {
                                    parent.ExecuteNonQuery("UPDATE UserSecurity SET MustChangePassword = @MustChangePassword WHERE ID = @ID", paramsResetPassword);
                                }
                                else
                                {
                                    parent.ExecuteNonQuery("UPDATE UserSecurity SET MustChangePassword = @MustChangePassword WHERE ID = @ID", sqlTrans, paramsResetPassword);
                                }
                            }

                            sqlTrans.Commit();
                            return true;
                        }

                        // Starts as the plain password. HashUserPassword replaces it with the hash
                        // and sets salt, which is null under Pbkdf2.
                        string passwordHash = newPassword;
                        string salt;
                        HashUserPassword(ref passwordHash, out salt);

                        IDbDataParameter[] paramsPassword;
                        // On schemas from 1808, the reset also clears MustChangePassword and
                        // records the format used for the new hash.
                        if (IsUserMustChangePasswordAtNextLogonSupported)
                        {
                            paramsPassword = new[]
                            {
                                Parent.CreateParameter("@PasswordHash", passwordHash),
                                Parent.CreateParameter("@Salt", salt),
                                Parent.CreateParameter("@ID", user.UserAccount.ID),
                                Parent.CreateParameter("@MustChangePassword", false),
                                Parent.CreateParameter("@PasswordFormat", DefaultUserEntityPasswordFormat)
                            };

                            parent.ExecuteNonQuery("UPDATE UserSecurity SET PasswordHash = @PasswordHash, Salt = @Salt, PasswordFormat = @PasswordFormat, MustChangePassword = @MustChangePassword WHERE ID = @ID", sqlTrans, paramsPassword);
                        }
                        else
                        {
                            paramsPassword = new[]
                            {
                                Parent.CreateParameter("@PasswordHash", passwordHash),
                                Parent.CreateParameter("@Salt", salt),
                                Parent.CreateParameter("@ID", user.UserAccount.ID)
                            };

                            parent.ExecuteNonQuery("UPDATE UserSecurity SET PasswordHash = @PasswordHash, Salt = @Salt WHERE ID = @ID", sqlTrans, paramsPassword);
                        }

                        sqlTrans.Commit();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Failures here are logged at debug level only and no message is shown;
                        // the caller sees just false.
                        Parent.Rollback(sqlTrans);
                        LogManager.LogDebug(ex);
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Writes a password hash for the user inside the caller's transaction and does not commit.
        /// An empty or null password stores NULL for both hash and salt. Otherwise the password is
        /// hashed with DefaultUserEntityPasswordFormat, and from schema 1806 that format is stored
        /// too.
        /// </summary>
        public void SavePassword(UserEntity user, string password, IDbTransaction dbTransaction)
        {
            string salt = null;
            if (!string.IsNullOrEmpty(password))
            {
                HashUserPassword(ref password, out salt);
            }
            else
            {
                password = null;
            }

            string commandString;
            IDbDataParameter[] sqlParams;

            if (Parent.Upgrader.DatabaseVersion >= 1806)
            {
                commandString = "UPDATE UserSecurity SET PasswordHash = @PasswordHash, Salt = @Salt, PasswordFormat = @PasswordFormat WHERE ID = @ID";
                sqlParams = new[]
                {
                    Parent.CreateParameter("@PasswordHash", password),
                    Parent.CreateParameter("@Salt", salt),
                    Parent.CreateParameter("@PasswordFormat", DefaultUserEntityPasswordFormat),
                    Parent.CreateParameter("@ID", user.UserAccount.ID)
                };
            }
            else
            {
                commandString = "UPDATE UserSecurity SET PasswordHash = @PasswordHash, Salt = @Salt WHERE ID = @ID";

                sqlParams = new[]
                {
                    Parent.CreateParameter("@PasswordHash", password),
                    Parent.CreateParameter("@Salt", salt),
                    Parent.CreateParameter("@ID", user.UserAccount.ID)
                };
            }

            Parent.ExecuteNonQuery(commandString, dbTransaction, sqlParams);
        }

        /// <summary>
        /// Saves all subscriptions in one ReadCommitted transaction. ToArray runs every
        /// SaveSubscription before the commit. A per-item SQL error is caught inside
        /// SaveSubscription and reported in that item's result, so the commit still happens. An
        /// exception from the existence check escapes instead, and the transaction is disposed
        /// without a commit.
        /// </summary>
        public override SaveInfoItem[] SaveSubscriptions(SubscriptionEntity[] subscriptions)
        {
            using (var sqlConn = Parent.CreateDbConnection())
            {
                Parent.OpenConnection(sqlConn);

                using (IDbTransaction sqlTrans = sqlConn.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    var result = subscriptions.Select(s => SaveSubscription(sqlTrans, s)).ToArray();
                    sqlTrans.Commit();
                    return result;
                }
            }
        }

        /// <summary>
        /// Serializes the given two-factor info with the user id and runs one T-SQL batch against
        /// the SecurityKeyInfo encrypted field. When a value already exists, its Enabled, Secret,
        /// DueTime and ApplyOnRDP nodes are replaced with fixed values and written back. The
        /// serialized parameter is inserted only when no value exists yet. Errors are logged and
        /// return false.
        /// </summary>
        public override bool SaveTwoFactorInfo(string userSecurityEntityID, TwoFactorInfo twoFactorInfo)
        {
            SecurityKeyInfo securityKeyInfo;
            var p = new List<IDbDataParameter>();

            securityKeyInfo = new SecurityKeyInfo();
            securityKeyInfo.TwoFactorInfo = twoFactorInfo;
            securityKeyInfo.UserInfoID = userSecurityEntityID;

            p.Add(Parent.CreateParameter("@SecurityKeyXml", securityKeyInfo.ToXml()));
            p.Add(Parent.CreateParameter("@ID", userSecurityEntityID));

            const string command = @"
                DECLARE @securityKeyXml nvarchar(MAX);
                DECLARE @securityKeyNodes table ([node] xml) ;
                SELECT @securityKeyXml = xml FROM [EntityEncryptedValue] WHERE [FK_Entity] = @ID AND [FK_Field] = (SELECT PK_Field FROM EntityEncryptedField WHERE Name = 'SecurityKeyInfo')
                if (@securityKeyXml is not null) 
                begin
                    insert into @securityKeyNodes
                    select convert( xml,''+@securityKeyXml+'')

                    UPDATE @securityKeyNodes
                    SET node.modify('replace value of (/SecurityKeyInfo/TwoFactorInfo/Enabled/text())[1] with ""false""')

                    UPDATE @securityKeyNodes
                    SET node.modify('replace value of (/SecurityKeyInfo/TwoFactorInfo/Secret/text())[1] with """"')

                    UPDATE @securityKeyNodes
                    SET node.modify('replace value of (/SecurityKeyInfo/TwoFactorInfo/DueTime/text())[1] with ""0001-01-01T00:00:00.0000000Z""')

                    UPDATE @securityKeyNodes
                    SET node.modify('replace value of (/SecurityKeyInfo/TwoFactorInfo/ApplyOnRDP/text())[1] with ""false""')

                    UPDATE [EntityEncryptedValue]
                    SET [Value] = (SELECT [node] FROM @securityKeyNodes)
                    WHERE [FK_Entity] = @ID AND [FK_Field] = (SELECT PK_Field FROM EntityEncryptedField WHERE Name = 'SecurityKeyInfo')
                end
                else
                begin
                    INSERT INTO [EntityEncryptedValue]
                    VALUES (@ID, (SELECT PK_Field FROM EntityEncryptedField WHERE Name = 'SecurityKeyInfo'), @SecurityKeyXml);
                end
            ";

            try
            {
                Parent.ExecuteNonQuery(command, p.ToArray());
            }
            catch (Exception ex)
            {
                Parent.LogError(ex, true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// When saveElement is a subset, the repository and serial parts are saved one at a time
        /// and their bits cleared. If no bits remain, the last partial result is returned. For
        /// example, RepositoryOnly|SerialsOnly runs both and returns the serials result. Any other
        /// remaining bit falls through to the full save, whose result replaces the partial ones.
        /// </summary>
        public override SaveDataRowResult SaveUser(UserEntity user, bool editMode, string password, SaveUserInfoCustomData saveUserInfoCustomData, Guid[] userGroupInfos, SaveUserElement saveElement)
        {
            if (saveElement != SaveUserElement.All)
            {
                SaveDataRowResult result = SaveDataRowResult.Error;

                if ((saveElement & SaveUserElement.RepositoryOnly) == SaveUserElement.RepositoryOnly)
                {
                    result = SaveUserRepository(user);
                    saveElement &= (~SaveUserElement.RepositoryOnly);
                }

                if ((saveElement & SaveUserElement.SerialsOnly) == SaveUserElement.SerialsOnly)
                {
                    result = SaveUserSerials(user);
                    saveElement &= (~SaveUserElement.SerialsOnly);
                }

                if (saveElement == 0)
                {
                    return result;
                }
            }

            // A custom data object of another type reaches the save methods as null, because of
            // the as casts.
            if (this.IsSqlAzure)
            {
                return this.SaveUserAzure(user, editMode, password, saveUserInfoCustomData as SecuritySubDataSource.SaveUserInfoAdvancedCustomData, userGroupInfos);
            }

            return this.SaveUserDefault(user, editMode, password, saveUserInfoCustomData as SecuritySubDataSource.SaveUserInfoAdvancedCustomData, userGroupInfos);
        }

        /// <summary>
        /// Stores the reset flag on UserSecurity and blanks the Enabled, Secret, DueTime and
        /// ApplyOnRDP nodes of the stored SecurityKeyInfo XML in one batch. Errors are logged and
        /// not reported to the caller.
        /// </summary>
        public override void SetResetTwoFactor(string userID, bool resetTwoFactor)
        {
            var p = new List<IDbDataParameter>();

            p.Add(Parent.CreateParameter("@Value", resetTwoFactor));
            p.Add(Parent.CreateParameter("@ID", userID));

            const string command = @"
                DECLARE @securityKeyXml nvarchar(MAX);
                DECLARE @securityKeyNodes table ([node] xml) ;
                SELECT @securityKeyXml = xml FROM [EntityEncryptedValue] WHERE [FK_Entity] = @ID and [FK_Field] = (SELECT PK_Field FROM EntityEncryptedField WHERE Name = 'SecurityKeyInfo')
                insert into @securityKeyNodes
                select convert( xml,''+@securityKeyXml+'')

				UPDATE @securityKeyNodes
				SET node.modify('replace value of (/SecurityKeyInfo/TwoFactorInfo/Enabled/text())[1] with """"')
				
                UPDATE @securityKeyNodes
                SET node.modify('replace value of (/SecurityKeyInfo/TwoFactorInfo/Secret/text())[1] with """"')

                UPDATE @securityKeyNodes
                SET node.modify('replace value of (/SecurityKeyInfo/TwoFactorInfo/DueTime/text())[1] with """"')
				
				UPDATE @securityKeyNodes
				SET node.modify('replace value of (/SecurityKeyInfo/TwoFactorInfo/ApplyOnRDP/text())[1] with """"')
				
                UPDATE [UserSecurity]
                SET ResetTwoFactor = @Value
                WHERE [ID] = @ID

                UPDATE [EntityEncryptedValue]
                SET [Value] = (SELECT [node] FROM @securityKeyNodes)
                WHERE [FK_Entity] = @ID and [FK_Field] = (SELECT PK_Field FROM EntityEncryptedField WHERE Name = 'SecurityKeyInfo')
            ";

            try
            {
                Parent.ExecuteNonQuery(command, p.ToArray());
            }
            catch (Exception ex)
            {
                Parent.LogError(ex, true);
            }
        }

        /// <summary>
        /// A security manager override on the parent decides the list when present. Otherwise SQL
        /// Server and Custom users are offered, plus Azure AD users on Azure. With no parent, the
        /// base list is used.
        /// </summary>
        public override ServerUserType[] SupportedServerUserTypes()
        {
            var parent = Parent;
            if (parent == null)
            {
                return base.SupportedServerUserTypes();
            }

            if (parent.SecurityManagerOverride == null)
            {
                if (parent.SqlAzure)
                {
                    return new[] { ServerUserType.SQLServerUser, ServerUserType.Custom, ServerUserType.SQLAzureADUser };
                }
                else
                {
                    return new[] { ServerUserType.SQLServerUser, ServerUserType.Custom };
                }
            }

            return parent.SecurityManagerOverride.SupportedServerUserTypes();
        }

        /// <summary>
        /// Clears failed-attempt counts and lockout times for each named user in one transaction,
        /// so either all are unlocked or none are. An empty array commits nothing and returns OK.
        /// An error rolls back, shows a message and returns Error.
        /// </summary>
        public override SaveDataRowResult UnlockUsers(string[] users)
        {
            using (var sqlConn = Parent.CreateDbConnection())
            {
                Parent.OpenConnection(sqlConn);
                using (IDbTransaction sqlTrans = sqlConn.BeginTransaction())
                {
                    try
                    {
                        foreach (string userName in users)
                        {
                            var sqlParams = new IDbDataParameter[]
                            {
                                Parent.CreateParameter("@UserName", userName)
                            };

                            Parent.ExecuteNonQuery(@"UPDATE UserSecurity
							SET LoginFailedAttempts = 0, LockoutDateTime = NULL
							WHERE [Name] = @UserName", sqlTrans, sqlParams);
                        }

                        sqlTrans.Commit();
                        return SaveDataRowResult.OK;
                    }
                    catch (Exception ex)
                    {
                        Parent.Rollback(sqlTrans);

                        Parent.LogError(ex, true);
                        UIService.ShowValidationMessage(MsgResources.UnableToSaveTheGroupCrLfCrLf + ex.Message);
                    }
                }
            }

            return SaveDataRowResult.Error;
        }

        /// <summary>
        /// Renames the server principal of a SQL Server user to match UserSecurity.Name. Custom
        /// users pass the checks but only get an empty commit. Other types and integrated-security
        /// users return false.
        /// </summary>
        public override bool UpdateUserName(UserEntity user)
        {
            if (user == null)
            {
               return false;
            }

            var advanceDef = user.UserSecurity.GetCustomSecurityObject();
            
            if (advanceDef == null)
            {
                advanceDef = new CustomSecurity();
            }

            if (user.UserSecurity.ServerUserType != ServerUserType.Custom)
            {
                if (user.UserSecurity.ServerUserType != ServerUserType.SQLServerUser)
                {
                    return false;
                }

                if (advanceDef.IntegratedSecurity)
                {
                    return false;
                }
            }

            using (var sqlConn = Parent.CreateDbConnection())
            {
                Parent.OpenConnection(sqlConn);

                using (IDbTransaction sqlTrans = sqlConn.BeginTransaction())
                {
                    try
                    {
                        var sqlParams = new IDbDataParameter[]
                            {
                                Parent.CreateParameter("@UserName", user.UserSecurity.Name),
                                Parent.CreateParameter("@ID", user.UserSecurity.ID)
                            };

                        // The old name is read from the stored row, so this must run while that
                        // row still holds the previous name; afterwards the new name is in place.
                        var oldUsername = Parent.ExecuteScalar<string>("SELECT Name FROM UserSecurity WHERE ID = @ID", sqlTrans, sqlParams);

                        if (user.UserSecurity.ServerUserType == ServerUserType.SQLServerUser)
                        {
                            // Contained users are renamed as database users and others as logins,
                            // both on the repository connection. Both names are bracket-escaped.
                            var commandStr = string.Format("ALTER {0} [{1}] WITH NAME = [{2}]", advanceDef.ContainedDatabaseUser ? "USER" : "LOGIN", FormatName(oldUsername), FormatName(user.UserSecurity.Name));
                            Parent.ExecuteNonQuery(commandStr, sqlTrans);
                        }

                        sqlTrans.Commit();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        sqlTrans.Rollback();
                        LogManager.LogSilentError(ex);
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Login modes with no stored password are accepted without a check. Those are Azure AD
        /// modes on Azure and Windows mode elsewhere. Any other combination, such as an Azure AD
        /// mode on a non-Azure parent, goes to the base check.
        /// </summary>
        public override bool ValidateOfflinePassword(SecurityInfo securityInfo)
        {
            if (IsSqlAzure && (Parent.LoginMode == SqlServerLoginMode.AzureADIntegrated || Parent.LoginMode == SqlServerLoginMode.AzureADInteractive))
            {
                return true;
            }

            if (!IsSqlAzure && Parent.LoginMode == SqlServerLoginMode.Windows)
            {
                return true;
            }

            return base.ValidateOfflinePassword(securityInfo);
        }

        /// <summary>
        /// Checks a password against stored login data according to its recorded format. Any format
        /// other than the two handled returns false.
        /// </summary>
        public bool ValidateUserPassword(UserLoginData loginData, SecureString password)
        {
            switch (loginData.PasswordFormat)
            {
                case UserEntityPasswordFormat.MD5:
                    // MD5 rows are checked by hashing the candidate with the stored salt and
                    // comparing the strings exactly.
                    string passwordHash = EncryptionManager.HashPassword(StringUtils.FromSecureString(password), loginData.Salt, "MD5");
                    return loginData.PasswordHash == passwordHash;
                case UserEntityPasswordFormat.Pbkdf2:
                    // Pbkdf2 rows are checked from the stored hash alone; the Salt column is not
                    // used here.
                    return AdvancedEncryptionManager.VerifyHashedPassword(loginData.PasswordHash, StringUtils.FromSecureString(password));
                default:
                    return false;
            }
        }

        /// <summary>
        /// Null or empty input is returned as it is. On Azure the string is passed through
        /// StringUtils.TrimAfter with "@"; elsewhere it is unchanged.
        /// </summary>
        internal override string ProtectOfflineString(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }

            return IsSqlAzure ? StringUtils.TrimAfter(s, "@", true) : s;
        }

        #endregion

        #endregion

        #region Util Method

        /// <summary>
        /// Doubles every closing bracket so the name can sit between [ and ]. For example, a]b
        /// becomes a]]b and is used as [a]]b]. Null and empty names are returned unchanged, and
        /// quotes are not touched, so callers that build string literals double quotes themselves.
        /// </summary>
        private static string FormatName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }

            return name.Replace("]", "]]");
        }

        /// <summary>
        /// Builds the principal name used on the server. It returns null for a null user or an
        /// empty name. When an Azure AD federation is set, any @ in the name becomes _ and the
        /// federation is appended; for example, name a@b with federation f gives a_b@f. Without a
        /// federation the plain name is returned.
        /// </summary>
        private static string GetConnectionUserName(UserEntity user, CustomSecurity customSecurity = null)
        {
            if (user == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(user.UserSecurity.Name))
            {
                return null;
            }

            var name = user.UserSecurity.Name;

            if (customSecurity == null)
            {
                customSecurity = user.UserSecurity.GetCustomSecurityObject();
            }

            if (customSecurity == null)
            {
                return name;
            }

            if (string.IsNullOrEmpty(customSecurity.AzureADFederation))
            {
                return name;
            }

            return string.Format("{0}@{1}", name.Replace("@", "_"), customSecurity.AzureADFederation);
        }

        /// <summary>
        /// Shortcut that always issues CREATE LOGIN, with no transaction.
        /// </summary>
        private void ExecuteUserLogin(string username, string password, bool externalProvider, IDbConnection sqlConn, List<string> errors)
        {
            ExecuteUserLogin(true, username, password, externalProvider, sqlConn, null, errors);
        }

        /// <summary>
        /// Contained users have no server login, so the call only logs and returns. Otherwise DROP
        /// LOGIN is run through ExecuteSqlCommand with the given connection, transaction and error
        /// list.
        /// </summary>
        private void ExecuteDropLogin(bool containedDatabaseUser, string loginName, IDbConnection sqlConn, IDbTransaction sqlTrans = null, List<string> errors = null)
        {
            if (containedDatabaseUser)
            {
                LogManager.LogSilentError("A contained database user has no server login to drop.");
                return;
            }

            string command = string.Format("DROP LOGIN [{0}]", FormatName(loginName));
            ExecuteSqlCommand(command, sqlConn, sqlTrans, errors);
        }

        /// <summary>
        /// Builds CREATE or ALTER LOGIN. External-provider logins take no password. Otherwise the
        /// password is embedded with its quotes doubled, so it must not be null on that path,
        /// because Replace is called on it.
        /// </summary>
        private void ExecuteUserLogin(bool create, string username, string password, bool externalProvider, IDbConnection sqlConn, IDbTransaction sqlTrans, List<string> errors)
        {
            string command = create ? "CREATE" : "ALTER";

            if (externalProvider)
            {
                command = string.Format("{0} LOGIN [{1}] FROM EXTERNAL PROVIDER", command, FormatName(username));
            }
            else
            {
                command = string.Format("{0} LOGIN [{1}] WITH PASSWORD = '{2}'", command, FormatName(username), password.Replace("'", "''"));
            }

            ExecuteSqlCommand(command, sqlConn, sqlTrans, errors);
        }

        /// <summary>
        /// With MD5, a new salt is generated and the password replaced by its salted hash. With
        /// Pbkdf2, the password is replaced by AdvancedEncryptionManager's hash and the salt is set
        /// to null.
        /// </summary>
        private void HashUserPassword(ref string password, out string salt)
        {
            if (DefaultUserEntityPasswordFormat == UserEntityPasswordFormat.MD5)
            {
                salt = EncryptionUtils.GenerateSalt();
                password = EncryptionUtils.HashPassword(password, salt, "MD5");
                return;
            }

            if (DefaultUserEntityPasswordFormat == UserEntityPasswordFormat.Pbkdf2)
            {
                password = AdvancedEncryptionManager.HashPassword(password);
            }

            salt = null;
        }

        /// <summary>
        /// Builds "REVOKE perm TO [user]" when revoke is true and "DENY perm TO [user]" otherwise.
        /// </summary>
        private string GetPermissionCommand(bool revoke, string permission, string userName)
        {
            return string.Format("{0} {1} TO [{2}]", revoke ? "REVOKE" : "DENY", permission, FormatName(userName));
        }

        /// <summary>
        /// Returns the server's SYSTEM_USER for the parent's connection. On error it logs at debug
        /// level and returns null, which lets CurrentLoggedUserName fall back to the local Windows
        /// name.
        /// </summary>
        private string GetWindowsAccount()
        {
            try
            {
                return Parent.ExecuteScalar<string>("SELECT SYSTEM_USER");
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
            }

            return null;
        }

        private SubscriptionEntity[] GetSubscriptions(bool includeInactive, Guid? userId = null, EventSubscriptionType? eventSubscriptionType = null)
        {
            try
            {
                string command = includeInactive ? "SELECT * FROM Subscription" : "SELECT * FROM Subscription WHERE IsActive = 1";
                bool hasWhere = !includeInactive;
                var sqlParams = new List<IDbDataParameter>();

                if (userId.HasValue)
                {
                    command = string.Format("{0} {1} {2} = @{2}", command, hasWhere ? "AND" : "WHERE", "UserAccountID");

                    IDbDataParameter userParameter = new SqlParameter("@UserAccountID", SqlDbType.UniqueIdentifier);
                    userParameter.Value = userId.Value;
                    sqlParams.Add(userParameter);

                    hasWhere = true;
                }

                if (eventSubscriptionType.HasValue)
                {
                    command = string.Format("{0} {1} {2} = @{2}", command, hasWhere ? "AND" : "WHERE", "EventSubscriptionType");

                    IDbDataParameter typeParameter = new SqlParameter("@EventSubscriptionType", SqlDbType.NVarChar);
                    // The type is stored and matched as its enum name text, the same form
                    // SaveSubscription writes.
                    typeParameter.Value = eventSubscriptionType.Value.ToString();
                    sqlParams.Add(typeParameter);
                }

                DataTable dataTable = Parent.GetData(command, sqlParams.ToArray());
                if (dataTable == null || dataTable.Rows.Count == 0)
                {
                    return null;
                }

                var subscriptions = new List<SubscriptionEntity>();
                foreach (DataRow row in dataTable.Rows)
                {
                    SubscriptionEntity subscription = ReadSubscription(row);
                    if (subscription != null)
                    {
                        subscriptions.Add(subscription);
                    }
                }

                return subscriptions.ToArray();
            }
            catch (Exception ex)
            {
                Parent.LogError(ex, true);
                return null;
            }
        }

        /// <summary>
        /// Grants EXECUTE in whatever database sqlTrans belongs to.
        /// </summary>
        private void GrantExecute(IDbTransaction sqlTrans, string userName, List<string> errors)
        {
            string command = "GRANT EXECUTE TO [" + FormatName(userName) + "]";
            ExecuteSqlCommand(command, null, sqlTrans, errors);
        }

        /// <summary>
        /// Adds the user's principal to RDMAdminRole or RDMUserRole inside sqlTrans. If that fails,
        /// it tries sp_addrolemember on the master connection with a different role name. If both
        /// fail, it logs a warning with both messages and adds the first command to errors.
        /// </summary>
        private void AddUserToCustomRole(UserEntity user, IDbTransaction sqlTrans, List<string> errors)
        {
            CustomSecurity customSecurity = user.UserSecurity.GetCustomSecurityObject();
            if (customSecurity == null)
            {
                customSecurity = new CustomSecurity();
            }

            string connectionUser = GetConnectionUserName(user, customSecurity);
            string command = string.Format("ALTER ROLE [{0}] ADD MEMBER [{1}]", user.UserSecurity.IsAdministrator ? "RDMAdminRole" : "RDMUserRole", FormatName(connectionUser));

            try
            {
                Parent.ExecuteNonQuery(command, sqlTrans);
            }
            catch (Exception ex)
            {
                // The name goes into a quoted literal here rather than brackets, so single quotes
                // are doubled instead of closing brackets.
                string commandMaster = string.Format("EXEC sp_addrolemember '{0}', '{1}'", user.UserSecurity.IsAdministrator ? "loginmanager" : "dbmanager", connectionUser.Replace("'", "''"));

                // Contained users keep the repository database in this connection string; others
                // use Master.
                using (var masterConn = Parent.CreateDbConnection(MasterConnectionString(customSecurity.ContainedDatabaseUser)))
                {
                    Parent.OpenConnection(masterConn);
                    try
                    {
                        Parent.ExecuteNonQuery(commandMaster, masterConn, null);
                    }
                    catch (Exception ex1)
                    {
                        string[] args = { "The user was not added to the role. Command used: ", command, EnvironmentUtils.NewLine, ex.Message, EnvironmentUtils.NewLine, "The command used on the master database failed: ", EnvironmentUtils.NewLine, ex1.Message };
                        var message = string.Concat(args);
                        LogManager.LogDebug(message, DebugLevel.Warning);
                        errors?.Add(command);
                    }
                }
            }
        }

        /// <summary>
        /// Grants VIEW DEFINITION in the transaction's database.
        /// </summary>
        private void GrantViewDefinition(IDbTransaction sqlTrans, string userName, List<string> errors)
        {
            string command = "GRANT VIEW DEFINITION TO [" + FormatName(userName) + "]";
            ExecuteSqlCommand(command, null, sqlTrans, errors);
        }

        /// <summary>
        /// Administrators become db_owner and other users db_datawriter, by name.
        /// </summary>
        private void AddUserToDatabaseRole(UserEntity user, IDbTransaction sqlTrans, string userName, List<string> errors)
        {
            string command = user.UserSecurity.IsAdministrator ? "ALTER ROLE [db_owner] ADD MEMBER [{0}]" : "ALTER ROLE [db_datawriter] ADD MEMBER [{0}]";
            command = string.Format(command, FormatName(userName));
            ExecuteSqlCommand(command, null, sqlTrans, errors);
        }

        /// <summary>
        /// The permission is ALTER ANY ROLE on servers and ALTER ANY USER on Azure.
        /// Non-administrators first get a REVOKE with CASCADE; then everyone gets a GRANT, with
        /// GRANT OPTION only for administrators. For example, a non-admin on a server gets "REVOKE
        /// ALTER ANY ROLE TO [u] CASCADE" then "GRANT ALTER ANY ROLE TO [u] ".
        /// </summary>
        private void SetUserPermissions(UserEntity user, IDbConnection sqlConn, List<string> errors)
        {
            string userName = FormatName(GetConnectionUserName(user));
            string command;

            if (!user.UserSecurity.IsAdministrator)
            {
                command = string.Format("{0} {3} TO [{1}] {2}", "REVOKE", userName, "CASCADE", IsSqlAzure ? "ALTER ANY USER" : "ALTER ANY ROLE");
                ExecuteSqlCommand(command, sqlConn, null, errors);
            }

            command = string.Format("{0} {3} TO [{1}] {2}", "GRANT", userName, user.UserSecurity.IsAdministrator ? "WITH GRANT OPTION" : string.Empty, IsSqlAzure ? "ALTER ANY USER" : "ALTER ANY ROLE");
            ExecuteSqlCommand(command, sqlConn, null, errors);
        }

        /// <summary>
        /// Creates a database user without a FOR LOGIN clause, on the given connection and optional
        /// transaction.
        /// </summary>
        private void ExecuteAddSqlUser(string username, IDbConnection security, IDbTransaction transaction = null, List<string> errors = null)
        {
            string command = string.Format("CREATE USER [{0}]", FormatName(username));
            ExecuteSqlCommand(command, security, transaction, errors);
        }

        /// <summary>
        /// Returns true at once for contained users. Otherwise it tries each catalog query in turn
        /// and returns true on the first non-zero count. If at least one query ran without error, a
        /// full miss returns false and the collected exceptions are discarded. If every query
        /// threw, all are logged and the first is rethrown.
        /// </summary>
        private bool SQLUserExist(bool containedDatabaseUser, string userName, IDbTransaction sqlTrans)
        {
            if (containedDatabaseUser)
            {
                return true;
            }

            string[] queries =
            {
                "SELECT COUNT(*) FROM master.dbo.syslogins WHERE name = @LoginName",
                "SELECT COUNT(*) FROM sys.sql_logins WHERE name = @LoginName",
                "SELECT COUNT(*) FROM sys.server_principals WHERE name = @LoginName",
                "SELECT COUNT(*) FROM sys.database_principals WHERE name = @LoginName",
                "SELECT COUNT(*) FROM sys.sysusers WHERE name = @LoginName"
            };

            if (IsSqlAzure)
            {
                // Azure skips the first query, the one that reads master.dbo.syslogins.
                queries = queries.Skip(1).ToArray();
            }

            var exceptions = new List<Exception>();
            bool executed = false;

            foreach (string query in queries)
            {
                try
                {
                    var sqlParams = new[]
                    {
                        Parent.CreateParameter("@LoginName", userName)
                    };

                    if (Convert.ToBoolean(Parent.ExecuteScalar(query, sqlTrans, sqlParams)))
                    {
                        return true;
                    }

                    executed = true;
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }

            if (executed)
            {
                return false;
            }

            if (exceptions.Any())
            {
                exceptions.ForEach(ex => LogManager.LogSilentError(ex));
                throw exceptions.First();
            }

            return false;
        }

        /// <summary>
        /// Returns whether DeleteUser should also drop the server login. That happens only in RDMS
        /// mode, for non-contained users that are neither Custom nor Azure AD. An explicit
        /// DeleteSQLLogin of True or False decides directly. On Default, the login's existence is
        /// checked on master and, if it exists, the user is asked to confirm.
        /// </summary>
        private bool CheckDeleteDBLogin(UserEntity user)
        {
            if (!IsRDMSMode)
            {
                return false;
            }

            var advanceDef = user.UserSecurity.GetCustomSecurityObject();
            if (advanceDef == null)
            {
                advanceDef = new CustomSecurity();
            }

            if (advanceDef.ContainedDatabaseUser)
            {
                return false;
            }

            if (user.UserSecurity.ServerUserType == ServerUserType.Custom)
            {
                return false;
            }

            if (user.UserSecurity.ServerUserType == ServerUserType.SQLAzureADUser)
            {
                return false;
            }

            DefaultBoolean deleteSqlLogin = user.UserSecurity.DeleteSQLLogin;
            if (deleteSqlLogin != DefaultBoolean.Default)
            {
                return deleteSqlLogin == DefaultBoolean.True;
            }

            using (var masterConn = Parent.CreateDbConnection(MasterConnectionString(false)))
            {
                Parent.OpenConnection(masterConn);

                // The master transaction is used only for reads and is always rolled back in the
                // finally block.
                var masterTrans = masterConn.BeginTransaction();
                try
                {
                    if (!this.SQLUserExist(advanceDef.ContainedDatabaseUser, user.UserSecurity.Name, masterTrans))
                    {
                        return false;
                    }
                }
                finally
                {
                    masterTrans.Rollback();
                }
            }

            return UIService.ShowConfirmationMessage(string.Format(MsgResources.ASqlServerLoginExistsForThisUserDoWantTodeleteSqlLoginX, user.UserSecurity.Name), false, MessageBoxIcon.Question);
        }
        
        /// <summary>
        /// Does nothing when no connection is given or it is not open. Otherwise it creates the
        /// database user inside a new transaction on that connection and commits it.
        /// </summary>
        private void CheckAddUserToDB(string userName, IDbConnection sqlConn, List<string> errors = null)
        {
            if (sqlConn == null)
            {
                return;
            }

            if (sqlConn.State != ConnectionState.Open)
            {
                return;
            }

            var token = sqlConn.BeginTransaction();
            ExecuteAddUserToDatabase(userName, token, errors);
            token.Commit();
        }

        /// <summary>
        /// Creates a database user mapped to the login with the same name; both placeholders take
        /// the one escaped name.
        /// </summary>
        private void ExecuteAddUserToDatabase(string userName, IDbTransaction sqlTrans, List<string> errors = null)
        {
            string command = string.Format("CREATE USER [{0}] FOR LOGIN [{0}]", FormatName(userName));
            ExecuteSqlCommand(command, null, sqlTrans, errors);
        }

        /// <summary>
        /// Saves one subscription in the shared transaction. The item's SaveMode as given is
        /// captured in the result first. Add and Edit are then corrected by an existence count: a
        /// count of exactly 1 means Edit, anything else means Add. Edit leaves
        /// EventSubscriptionType and UserAccountID as stored. SQL errors mark the result as Error
        /// and are logged.
        /// </summary>
        private SaveInfoItem SaveSubscription(IDbTransaction sqlTrans, SubscriptionEntity sub)
        {
            var result = new SaveInfoItem { ID = sub.ID, SaveMode = sub.SaveMode, Result = SaveResult.OK };

            if (sub.SaveMode == SaveMode.Add || sub.SaveMode == SaveMode.Edit)
            {
                // This check is outside the try below, so an error here propagates to
                // SaveSubscriptions instead of being reported in the item result.
                int? exist = Parent.ExecuteScalar<int?>("SELECT COUNT(*) FROM Subscription WHERE ID = @ID", sqlTrans, new[] {Parent.CreateParameter("@ID", sub.ID)});

                sub.SaveMode = exist.HasValue && exist.Value == 1 ? SaveMode.Edit : SaveMode.Add;
            }

            try
            {
                switch (sub.SaveMode)
                {
                    case SaveMode.Add:
                        var sqlParams = new[]
                        {
                            Parent.CreateParameter("@ID", sub.ID),
                            Parent.CreateParameter("@EventSubscriptionType", sub.EventSubscriptionType.ToString()),
                            Parent.CreateParameter("@UserAccountID", sub.UserID),
                            Parent.CreateParameter("@IsActive", sub.IsActive),
                            Parent.CreateParameter("@IsAdd", sub.IsAdd),
                            Parent.CreateParameter("@IsEdit", sub.IsEdit),
                            Parent.CreateParameter("@IsDelete", sub.IsDelete),
                            Parent.CreateParameter("@Filter", sub.Filter),
                            Parent.CreateParameter("@FilterID", sub.FilterID),
                        };

                        Parent.ExecuteNonQuery("INSERT INTO Subscription (ID, EventSubscriptionType, UserAccountID, IsActive, IsAdd, IsEdit, IsDelete, Filter, FilterID) VALUES (@ID, @EventSubscriptionType, @UserAccountID, @IsActive, @IsAdd, @IsEdit, @IsDelete, @Filter, @FilterID)", sqlTrans, sqlParams);

                        break;
                    case SaveMode.Edit:
                        sqlParams = new[]
                        {
                            Parent.CreateParameter("@ID", sub.ID),
                            Parent.CreateParameter("@IsActive", sub.IsActive),
                            Parent.CreateParameter("@IsAdd", sub.IsAdd),
                            Parent.CreateParameter("@IsEdit", sub.IsEdit),
                            Parent.CreateParameter("@IsDelete", sub.IsDelete),
                            Parent.CreateParameter("@Filter", sub.Filter),
                            Parent.CreateParameter("@FilterID", sub.FilterID),
                        };

                        Parent.ExecuteNonQuery("UPDATE Subscription SET IsActive = @IsActive, IsAdd = @IsAdd, IsEdit = @IsEdit, IsDelete = @IsDelete, Filter = @Filter, FilterID = @FilterID WHERE ID = @ID", sqlTrans, sqlParams);

                        break;
                    case SaveMode.Delete:
                        Parent.ExecuteNonQuery("DELETE FROM Subscription WHERE ID = @ID", sqlTrans, new[] {Parent.CreateParameter("@ID", sub.ID)});
                        break;
                }
            }
            catch (Exception e)
            {
                Parent.LogError(e, true);
                result.Result = SaveResult.Error;
            }

            return result;
        }

        /// <summary>
        /// Upserts the account, security, profile, roles and groups in the caller's transaction and
        /// commits it here, so callers must not commit it again. The result is Added when the
        /// account row is new and OK otherwise. Server-side user fixing on master follows the
        /// commit and is skipped for contained users.
        /// </summary>
        private SaveDataRowResult SaveJustInfoUser(UserEntity user, bool editMode, string password, IDbTransaction dbTransaction, Guid[] userGroupInfos, List<string> errors)
        {
            SaveDataRowResult result = UpsertUserAccount(user, dbTransaction) ? SaveDataRowResult.Added : SaveDataRowResult.OK;

            UpsertUserSecurity(user, dbTransaction);
            UpsertUserProfile(user, dbTransaction);
            ConfigureUserRoles(user, dbTransaction, errors);
            this.SaveUserInfoGroups(user, userGroupInfos, dbTransaction);
            dbTransaction.Commit();

            // In edit mode a password for a non-Custom user is not applied; the user is told so
            // instead.
            if (!string.IsNullOrEmpty(password) && editMode && user.UserSecurity.ServerUserType != ServerUserType.Custom)
            {
                UIService.ShowMessage(MsgResources.ThePasswordCantBeSetBecauseLoginAlreadyExistsButCreated);
            }

            if (user.UserSecurity.GetCustomSecurityObject()?.ContainedDatabaseUser == true)
            {
                return result;
            }

            CreateAndFixUser(user, errors);
            return result;
        }

        /// <summary>
        /// Applies master-side setup for RDMS-mode SQL Server logins. It returns early for null
        /// users, Azure AD and Custom users, empty names, contained users, and "sa" on non-Azure
        /// servers; the "sa" match ignores case. On master it creates the user if missing, sets
        /// CONNECT and sets the permissions that differ between Azure and other servers.
        /// </summary>
        private void CreateAndFixUser(UserEntity user, List<string> errors)
        {
            if (user == null)
            {
                return;
            }

            if (user.UserSecurity.ServerUserType == ServerUserType.SQLAzureADUser)
            {
                return;
            }

            if (user.UserSecurity.ServerUserType == ServerUserType.Custom)
            {
                return;
            }

            if (this.IsRDMSMode == false)
            {
                return;
            }

            if (string.IsNullOrEmpty(user.UserSecurity.Name))
            {
                return;
            }

            if (user.UserSecurity.Name.ToLower() == "sa" && this.IsSqlAzure == false)
            {
                return;
            }

            CustomSecurity customSecurity = user.UserSecurity.GetCustomSecurityObject();
            if (customSecurity == null)
            {
                customSecurity = new CustomSecurity();
            }

            if (customSecurity.ContainedDatabaseUser)
            {
                return;
            }

            using (var sqlConn = Parent.CreateDbConnection(this.MasterConnectionString(false)))
            {
                Parent.OpenConnection(sqlConn);

                var connectionUser = GetConnectionUserName(user);
                bool isAdministrator = user.UserSecurity.IsAdministrator;

                // With no transaction, DatabaseUserExists uses the master connection, so this
                // checks principals in master.
                if (!DatabaseUserExists(connectionUser, null, sqlConn))
                {
                    this.ExecuteAddSqlUser(connectionUser, sqlConn, null, errors);
                }

                // Administrators get "GRANT CONNECT TO [u] WITH GRANT OPTION"; others get "REVOKE
                // CONNECT TO [u] CASCADE".
                var command = string.Format("{0} CONNECT TO [{1}] {2}", isAdministrator ? "GRANT" : "REVOKE", FormatName(connectionUser), isAdministrator ? "WITH GRANT OPTION" : "CASCADE");
                this.ExecuteSqlCommand(command, sqlConn, null, errors);

                if (!this.IsSqlAzure)
                {
                    SetUserPermissions(user, sqlConn, errors);
                }

                // Azure takes VIEW DEFINITION and the custom role membership and returns. Only
                // other servers reach VIEW SERVER STATE below.
                if (this.IsSqlAzure)
                {
                    command = string.Format("{0} VIEW DEFINITION TO [{1}] {2}", isAdministrator ? "GRANT" : "REVOKE", FormatName(StringUtils.NullToEmpty(connectionUser)), isAdministrator ? "WITH GRANT OPTION" : "CASCADE");
                    this.ExecuteSqlCommand(command, sqlConn, null, errors);

                    command = string.Format("ALTER ROLE [{0}] ADD MEMBER [{1}]", isAdministrator ? "RDMAdminRole" : "RDMUserRole", FormatName(StringUtils.NullToEmpty(connectionUser)));
                    this.ExecuteSqlCommand(command, sqlConn, null, errors);
                    return;
                }

                command = string.Format("{0} VIEW SERVER STATE TO [{1}] {2}", isAdministrator ? "GRANT" : "REVOKE", FormatName(connectionUser), isAdministrator ? "WITH GRANT OPTION" : "CASCADE");
                this.ExecuteSqlCommand(command, sqlConn, null, errors);
            }
        }

        /// <summary>
        /// Maps a subscription row to an entity. It returns null for a null row or an empty ID,
        /// which GetSubscriptions skips. Missing booleans default to false. An empty type leaves
        /// the entity's default, and text that does not parse falls back to
        /// default(EventSubscriptionType) as passed to ToEnum.
        /// </summary>
        private SubscriptionEntity ReadSubscription(DataRow row)
        {
            if (row == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(DataRowHelper.GetStringField(row, "ID")))
            {
                return null;
            }

            var subscription = new SubscriptionEntity()
            {
                ID = DataRowHelper.GetGuidField(row, "ID"),
                IsAdd = DataRowHelper.GetBoolField(row, "IsAdd", false),
                IsEdit = DataRowHelper.GetBoolField(row, "IsEdit", false),
                IsDelete = DataRowHelper.GetBoolField(row, "IsDelete", false),
                FilterID = DataRowHelper.GetNullableGuidField(row, "FilterID"),
                UserID = DataRowHelper.GetGuidField(row, "UserAccountID"),
                IsActive = DataRowHelper.GetBoolField(row, "IsActive", false),
                Filter = DataRowHelper.GetStringField(row, "Filter")
            };

            string eventSubscriptionType = DataRowHelper.GetStringField(row, "EventSubscriptionType");
            if (!string.IsNullOrEmpty(eventSubscriptionType))
            {
                subscription.EventSubscriptionType = StringUtils.ToEnum(eventSubscriptionType, default(EventSubscriptionType));
            }

            return subscription;
        }

        /// <summary>
        /// Applies every database-level grant and role membership in the caller's transaction, but
        /// only when the user's principal already exists. The steps run in a fixed order: EXECUTE,
        /// custom role, VIEW DEFINITION, default, administrator and role permissions, then the
        /// db_owner or db_datawriter role.
        /// </summary>
        private void ConfigureUserRoles(UserEntity user, IDbTransaction sqlTrans, List<string> errors)
        {
            string userName = GetConnectionUserName(user);

            if (!DatabaseUserExists(userName, sqlTrans))
            {
                return;
            }

            GrantExecute(sqlTrans, userName, errors);
            AddUserToCustomRole(user, sqlTrans, errors);
            GrantViewDefinition(sqlTrans, userName, errors);
            GrantDefaultPermissions(user, sqlTrans, userName, errors);
            GrantAdministratorPermissions(user, sqlTrans, userName, errors);
            GrantRolePermissions(user, sqlTrans, userName, errors);
            AddUserToDatabaseRole(user, sqlTrans, userName, errors);
        }

        /// <summary>
        /// Counts principals with that name in the database of the transaction when one is given;
        /// otherwise it uses the given connection. Any count above zero means true.
        /// </summary>
        private bool DatabaseUserExists(string userName, IDbTransaction sqlTrans, IDbConnection sqlConn = null)
        {
            var sqlParams = new[]
            {
                Parent.CreateParameter("@Name", userName)
            };

            if (sqlTrans != null)
            {
                return Convert.ToBoolean(Parent.ExecuteScalar("SELECT COUNT(*) FROM sys.database_principals WHERE name = @Name", sqlTrans, sqlParams));
            }

            return Convert.ToBoolean(Parent.ExecuteScalar("SELECT COUNT(*) FROM sys.database_principals WHERE name = @Name", sqlConn, sqlParams));
        }

        /// <summary>
        /// Like DatabaseUserExists but restricted to role principals (type 'R'), and always run
        /// inside a transaction.
        /// </summary>
        private bool DatabaseRoleExists(string roleName, IDbTransaction sqlTrans)
        {
            var sqlParams = new[]
            {
                Parent.CreateParameter("@RoleName", roleName)
            };

            return Convert.ToBoolean(Parent.ExecuteScalar("SELECT COUNT(*) FROM sys.database_principals WHERE type = 'R' AND name = @RoleName", sqlTrans, sqlParams));
        }

        #endregion
    }
}
