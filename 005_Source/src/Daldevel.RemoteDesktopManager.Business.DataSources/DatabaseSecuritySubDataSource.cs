/*
 * Stores and reads the security data of a database-backed connection source. This covers users and
 * roles, which are told apart by a user type of 0 or 1 and spread over account, security and
 * profile tables, as well as group infos and their links to users, repositories, private
 * connections and per-user settings. Most write methods share one shape: create a connection from
 * the parent DatabaseConnectionDataSource, open it, begin a transaction, run parameterized SQL
 * whose table names get SQLTablePrefix through string.Format, commit, and on an exception roll
 * back, log and show a message. Upsert helpers query for an existing row inside the same
 * transaction before choosing insert or update, and optional columns join the SQL only when the
 * matching Is...Supported flag is on. GetUser keeps the current user in cachedUser, which
 * ResetUserCache, a failed lookup or a settings save clears.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business;

using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class DatabaseSecuritySubDataSource : SecuritySubDataSource
    {
        /// <summary>
        /// User type stored for ordinary users. GetUsers and GetUser(Guid) pass it as the UserType
        /// filter, while GetFullName and UpdateUserSecurity compare UserSecurity.UserType against
        /// the role value below to pick role-only behaviour.
        /// </summary>
        private const int UserTypeUser = 0;
        /// <summary>
        /// User type stored for roles. GetRoles filters on it, GetFullName takes a role's name from
        /// UserAccount.FullName instead of the profile, and UpdateUserSecurity lets only a role's
        /// Name be rewritten.
        /// </summary>
        private const int UserTypeRole = 1;

        public override bool IsContentEncryptionSupported => true;
        /// <summary>
        /// Last user built by GetUser for the logged-on name. GetUser returns it without querying
        /// while its security name still matches the logged-on or adjusted name. A lookup that
        /// finds no row sets it to null, as do ResetUserCache and a successful
        /// SaveUserSettingsInternal. SetCachedUserOverrides edits it in place.
        /// </summary>
        UserEntity cachedUser;

        /// <summary>
        /// The parent cast with 'as', so this is null when the parent is any other kind of data
        /// source. ChangeSecurityProvider and GetUserCount test for that null; the other members
        /// use the property directly and would throw a NullReferenceException on such a parent.
        /// </summary>
        DatabaseConnectionDataSource Database
        {
            get { return this.Parent as DatabaseConnectionDataSource; }
        }

        /// <summary>
        /// Null-tolerant rollback that swallows any exception, so a rollback failing on an already
        /// broken connection cannot replace the error being handled in the caller's catch block.
        /// SavePrivateConnections and SaveUserSettingsInternal use this static version; the other
        /// methods call Database.Rollback instead.
        /// </summary>
        public static void Rollback(IDbTransaction dbTransaction)
        {
            if (dbTransaction == null)
                return;

            try
            {
                // Any exception thrown here is dropped on purpose by the empty catch below; the
                // caller has nothing to report for a failed rollback beyond its original error.
                dbTransaction.Rollback();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Moves all stored connections to a new security provider in one transaction. For every
        /// repository it reads the connections and saves them again through the new provider, then
        /// records the provider's name and configuration in the data source settings and makes it
        /// the parent's active provider. It returns false when there is no database, no
        /// configuration result or no connection. On any exception it returns false after rolling
        /// back and showing the full exception text.
        /// </summary>
        public override bool ChangeSecurityProvider(ISecurityProvider securityProvider, SecurityProviderConfigurationResult configurationResult)
        {
            if (this.Database == null || configurationResult == null)
                return false;

            // The connection is created before the try so that the outer finally can dispose it;
            // the null check sits inside the try so that an early return still passes through that
            // finally, where the null-conditional Dispose accepts null.
            var dbConnection = this.Database.CreateDbConnection();

            try
            {
                if (dbConnection == null)
                    return false;

                // The repository list is read before this method opens its own connection.
                // includeDefault is true so the default repository is re-saved too, and the global
                // repository ID is appended below so its connections are converted as well.
                var repositories = Database.Security.GetRepositories(true);
                var repositoriesIds = repositories.Select(r => r.ID).ToList();

                repositoriesIds.Add(BusinessManager.RepositoryService.GlobalRepositoryID);

                this.Database.OpenConnection(dbConnection);
                var dbTransaction = dbConnection.BeginTransaction();

                try
                {
                    // The provider is initialized with the parent and the configuration before any
                    // SaveConnections call, because each repository's connections are handed to
                    // this provider for saving.
                    securityProvider.Initialize((IConnectionDataSource)this.Parent, configurationResult);

                    // Database.RepositoryID is shared state on the parent. The loop points it at
                    // each repository in turn while that repository is saved, and the previous
                    // value captured here is put back once the loop ends.
                    var currentRepositoryId = Database.RepositoryID;

                    foreach (var repositoryId in repositoriesIds)
                    {
                        // Connections are read inside the same transaction that rewrites them. A
                        // failure in any repository therefore rolls back every repository, and the
                        // data source settings are left unchanged as well.
                        var connections = Database.GetConnections(repositoryId, dbTransaction);

                        // RepositoryID is stored as a string, so the Guid is converted with
                        // ToString before SaveConnections runs with it set.
                        Database.RepositoryID = repositoryId.ToString();
                        Database.SaveConnections(connections, dbTransaction, securityProvider, repositoryId);
                    }

                    Database.RepositoryID = currentRepositoryId;

                    // The settings row is read in the transaction. When none exists, a new
                    // DataSourceSettings object is used so the provider name and configuration are
                    // still written.
                    var dataSourceSettings = Database.GetDataSourceSettings(dbTransaction);
                    
                    if (dataSourceSettings == null)
                        dataSourceSettings = new DataSourceSettings();

                    dataSourceSettings.SecurityProviderName = securityProvider.Name;

                    var securityProviderConfiguration = configurationResult.Configuration;
                    dataSourceSettings.SecurityProviderSettings = securityProviderConfiguration;

                    Database.SaveDataSourceSettings(dataSourceSettings, dbTransaction);

                    // The parent switches to the new provider before Commit. If Commit throws, the
                    // catch block rolls back and returns false, but this assignment has already
                    // happened.
                    this.Database.SecurityProvider = securityProvider;

                    dbTransaction.Commit();

                    return true;
                }
                catch (Exception e)
                {
                    // Rollback goes through the parent. The user then sees e.ToString(), which
                    // includes the exception type and stack trace, not just the message.
                    this.Database.Rollback(dbTransaction);

                    UIService.ShowErrorMessage(e.ToString(), false);

                    return false;
                }
                finally
                {
                    // The transaction is disposed in this inner finally, before the outer finally
                    // disposes its connection.
                    dbTransaction?.Dispose();
                }
            }
            finally
            {
                dbConnection?.Dispose();
            }
        }

        /// <summary>
        /// Deletes a group info and detaches the users linked to it, all in one transaction. The
        /// UserGroupInfo link rows are kept but re-pointed to a NULL group id and stamped with the
        /// current time and user names. On failure it rolls back, logs, shows a message and returns
        /// false.
        /// </summary>
        public override bool DeleteGroupInfo(Guid groupInfoId)
        {
            IDbDataParameter[] args = null;
            bool result = false;

            var dbConnection = this.Database.CreateDbConnection();

            try
            {
                this.Database.OpenConnection(dbConnection);
                var dbTransaction = dbConnection.BeginTransaction();

                try
                {
                    // In an interpolated string, '{{0}}' becomes a literal '{0}', which
                    // string.Format later fills with SQLTablePrefix. With a prefix of 'dbo.' the
                    // command becomes 'delete from dbo.GroupInfo where Id = @GroupInfoId'.
                    var sql = $"delete from {{0}}GroupInfo where Id = @GroupInfoId";

                    args = new IDbDataParameter[]
                    {
                        this.Database.CreateParameter(Resources.Constants.ParameterGroupInfoId, Database.GetGuidValue(groupInfoId)),
                    };

                    this.Database.ExecuteNonQuery(string.Format(sql, this.Database.SQLTablePrefix), dbTransaction, args);

                    // The subquery selects GroupInfoId values equal to @GroupInfoId from
                    // UserGroupInfo, so this statement targets the same id as the one before it.
                    sql = $"delete from {{0}}GroupInfo where Id in (select UserGroupInfo.GroupInfoId as Id from {{0}}UserGroupInfo where UserGroupInfo.GroupInfoId = @GroupInfoId)";

                    args = new IDbDataParameter[]
                    {
                        this.Database.CreateParameter(Resources.Constants.ParameterGroupInfoId, Database.GetGuidValue(groupInfoId)),
                    };

                    this.Database.ExecuteNonQuery(string.Format(sql, this.Database.SQLTablePrefix), dbTransaction, args);

                    // UpdatedId is DBNull.Value, so the update below sets GroupInfoId to NULL on
                    // every link row of this group instead of deleting those rows. Modified and
                    // the two user names are passed through ToDBString with a length argument of
                    // 0.
                    args = new IDbDataParameter[]
                    {
                        this.Database.CreateParameter(Resources.Constants.ParameterGroupInfoId, Database.GetGuidValue(groupInfoId)),
                        this.Database.CreateParameter(Resources.Constants.ParameterUpdatedId, DBNull.Value),
                        this.Database.CreateParameter(Resources.Constants.ParameterModified, DateTime.UtcNow),
                        this.Database.CreateParameter(Resources.Constants.ParameterWindowsUserName, ToDBString(SecurityManager.CurrentWindowsUserName, 0)),
                        this.Database.CreateParameter(Resources.Constants.ParameterLoggedUserName, ToDBString(SecurityManager.CurrentLoggedUserName, 0)),
                        this.Database.CreateParameter(Resources.Constants.ParameterCreatedId, Database.GetGuidValue(groupInfoId)),
                    };

                    sql = $"update {{0}}UserGroupInfo set UserGroupInfo.GroupInfoId=@UpdatedId, UserGroupInfo.CreationDate=@Created, " +
                    $"UserGroupInfo.ModifiedDate=@Modified, UserGroupInfo.ModifiedUserName=@WindowsUserName, UserGroupInfo.ModifiedLoggedUserName=@LoggedUserName " +
                    $"where GroupInfoId=@GroupInfoId";
                    
                    // SQLIdentifier is passed as format argument 1, but the text uses only {0};
                    // string.Format ignores unused extra arguments.
                    Database.ExecuteNonQuery(string.Format(sql, this.Database.SQLTablePrefix, this.Database.SQLIdentifier), dbTransaction, args);

                    dbTransaction.Commit();

                    result = true;
                }
                catch (Exception e)
                {
                    Database.Rollback(dbTransaction);

                    this.Parent.LogError(e, true);

                    // The exception message is placed into the localized UnableToDeleteTheUserX
                    // text through string.Format.
                    UIService.ShowValidationMessage(string.Format(MsgResources.UnableToDeleteTheUserX, e.Message));

                    result = false;
                }
            }
            finally
            {
                dbConnection?.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Deletes a repository's Security rows and then its ConnectionRepository row in one
        /// transaction. When a newRepositoryID is given, it first queries whether that repository
        /// exists. It returns true after commit, or false after a rollback, a log entry and a
        /// message.
        /// </summary>
        public override bool DeleteRepository(Guid repositoryId, Guid? newRepositoryID)
        {
            IDbDataParameter[] args = null;
            bool result = false;

            var dbConnection = this.Database.CreateDbConnection();

            try
            {
                this.Database.OpenConnection(dbConnection);
                var dbTransaction = dbConnection.BeginTransaction();

                try
                {
                    var _newRepositoryExist = newRepositoryID != null;
                    if (_newRepositoryExist)
                    {
                        args = new IDbDataParameter[]
                        {
                            this.Database.CreateParameter(Resources.Constants.ParameterNewRepositoryId, Database.GetGuidValue(newRepositoryID)),
                        };

                        var sqlf = $"select Id from {{0}}ConnectionRepository where Id=@NewRepositoryId";
                        // This existence query is passed no transaction, unlike the delete below.
                        _newRepositoryExist = this.Database.ExecuteScalar<object>(string.Format(sqlf, this.Database.SQLTablePrefix), args) != null;
                    }

                    // Both statements go out as one command, separated by a semicolon and sharing
                    // @RepositoryId. This relies on the provider accepting a multi-statement
                    // batch. Security rows are removed before the repository row itself.
                    var sql = $"delete from {{0}}Security where RepositoryId = @RepositoryId";
                    sql = $"{sql}; delete from {{0}}ConnectionRepository where Id = @RepositoryId";

                    args = new IDbDataParameter[]
                    {
                        this.Database.CreateParameter(Resources.Constants.ParameterRepositoryId, Database.GetGuidValue(repositoryId)),
                        this.Database.CreateParameter(Resources.Constants.ParameterNewRepositoryId, Database.GetGuidValue(newRepositoryID)),
                        this.Database.CreateParameter(Resources.Constants.ParameterModified, DateTime.UtcNow),
                        this.Database.CreateParameter(Resources.Constants.ParameterWindowsUserName, ToDBString(SecurityManager.CurrentWindowsUserName, 0)),
                        this.Database.CreateParameter(Resources.Constants.ParameterLoggedUserName, ToDBString(SecurityManager.CurrentLoggedUserName, 0)),
                    };

                    this.Database.ExecuteNonQuery(string.Format(sql, this.Database.SQLTablePrefix), dbTransaction, args);

                    dbTransaction.Commit();

                    result = true;
                }
                catch (Exception e)
                {
                    Database.Rollback(dbTransaction);

                    this.Parent.LogError(e, true);

                    UIService.ShowValidationMessage(MsgResources.UnableToDeleteTheRoleCrLfCrLf + e.Message);

                    result = false;
                }
            }
            finally
            {
                dbConnection?.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Deletes a role in one transaction. First the role's group links are removed through
        /// SQLDeleteUserGroupInfos, then its GroupRole, UserSecurity and UserAccount rows in that
        /// order. The order removes every row that refers to the account before the account row
        /// itself. role and role.UserAccount must be non-null, or the parameter building throws
        /// before anything is deleted.
        /// </summary>
        public override bool DeleteRole(RoleEntity role)
        {
            IDbDataParameter[] args = null;
            bool result = false;

            var dbConnection = this.Database.CreateDbConnection();

            try
            {
                this.Database.OpenConnection(dbConnection);
                var dbTransaction = dbConnection.BeginTransaction();

                try
                {
                    // SQLDeleteUserGroupInfos is the same statement SaveRoleInfoGroups uses. Here
                    // it is keyed by the role's UserAccount.ID through the UserId parameter.
                    var sql = string.Format(Resources.Constants.SQLDeleteUserGroupInfos, this.Database.SQLTablePrefix);

                    args = new IDbDataParameter[]
                    {
                        this.Database.CreateParameter(Resources.Constants.ParameterUserId, Database.GetGuidValue(role.UserAccount.ID))
                    };

                    this.Database.ExecuteNonQuery(sql, dbTransaction, args);

                    // Three deletes share @UserAccountId in one batch. The Modified and user-name
                    // parameters travel with the command although this text does not name them.
                    sql = $"delete from {{0}}GroupRole where UserID = @UserAccountId; delete from {{0}}UserSecurity where ID = @UserAccountId; delete from {{0}}UserAccount where ID = @UserAccountId";

                    args = new IDbDataParameter[]
                    {
                        this.Database.CreateParameter(Resources.Constants.ParameterUserAccountId, Database.GetGuidValue(role.UserAccount.ID)),
                        this.Database.CreateParameter(Resources.Constants.ParameterModified, DateTime.UtcNow),
                        this.Database.CreateParameter(Resources.Constants.ParameterWindowsUserName, ToDBString(SecurityManager.CurrentWindowsUserName, 0)),
                        this.Database.CreateParameter(Resources.Constants.ParameterLoggedUserName, ToDBString(SecurityManager.CurrentLoggedUserName, 0)),
                    };

                    this.Database.ExecuteNonQuery(string.Format(sql, this.Database.SQLTablePrefix, this.Database.SQLIdentifier), dbTransaction, args);

                    dbTransaction.Commit();

                    result = true;
                }
                catch (Exception e)
                {
                    Database.Rollback(dbTransaction);

                    this.Parent.LogError(e, true);

                    UIService.ShowValidationMessage(MsgResources.UnableToDeleteTheRoleCrLfCrLf + e.Message);

                    result = false;
                }
            }
            finally
            {
                dbConnection?.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Returns null when security is not supported; otherwise a raw DataTable holding the Id
        /// and Name of every GroupInfo row.
        /// </summary>
        public override DataTable GetAllUserGroupInfos()
        {
            if (this.IsSupported == false)
                return null;

            var sql = $"select Id, Name from {{0}}GroupInfo";
            return Database.GetData(string.Format(sql, this.Database.SQLTablePrefix), (IDbDataParameter[])null);
        }

        /// <summary>
        /// Reads the ConnectionOverrides text stored on the UserAccount row whose Id is UserID. No
        /// support check is made, and any exception reaches the caller.
        /// </summary>
        public override string GetConnectionOverrides() 
        {
            var args = new IDbDataParameter[] {  
                this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(UserID)),
            };

            var sql = $"select ConnectionOverrides from {{0}}UserAccount where Id = @Id";
            return Database.ExecuteScalar<string>(string.Format(sql, this.Database.SQLTablePrefix), args);
        }

        /// <summary>
        /// Returns null when GetUser finds no current user, which may be a cache hit without any
        /// query. Any exception from the hash query, such as one from a schema without that column,
        /// falls back to the base implementation instead of propagating.
        /// </summary>
        public override string GetConnectionOverridesHash()
        {
            var user = GetUser();
            if (user == null)
                return null;

            try
            {
                var sql = $"select ConnectionOverridesHash from {{0}}UserAccount where Id = @UserId";
                return Database.ExecuteScalar<string>(string.Format(sql, this.Database.SQLTablePrefix), new IDbDataParameter[]
                {
                    this.Database.CreateParameter(Resources.Constants.ParameterUserId, Database.GetGuidValue(user.UserAccount.ID)),
                });
            }
            catch
            {
                return base.GetConnectionOverridesHash();
            }
        }

        /// <summary>
        /// The SQL constant is read before the support check but only formatted and run when
        /// supported. Each returned row becomes a GroupInfoEntity through GroupInfoEntity.ToEntity.
        /// An unsupported source yields null rather than an empty array.
        /// </summary>
        public override GroupInfoEntity[] GetGroupInfos()
        {
            var sql = Resources.Constants.SQLGetUserGroupInfos;

            if (this.IsSupported == false)
                return null;

            sql = string.Format(sql, this.Database.SQLTablePrefix);

            var groupInfo = Database.GetData(sql, (IDbDataParameter[])null);
            return groupInfo.Rows.Cast<DataRow>().Select(GroupInfoEntity.ToEntity).ToArray();
        }

        /// <summary>
        /// Same as the overload above, but the query is limited to the groups of one user through
        /// the UserId parameter.
        /// </summary>
        public override GroupInfoEntity[] GetGroupInfos(Guid userInfoId)
        {
            var sql = Resources.Constants.SQLGetUserGroupInfosByUserId;

            if (this.IsSupported == false)
                return null;

            sql = string.Format(sql, this.Database.SQLTablePrefix);

            var IDbDataParameter = new IDbDataParameter[] {
                this.Database.CreateParameter(Resources.Constants.ParameterUserId, Database.GetGuidValue(userInfoId))
            };

            var groupInfo = Database.GetData(sql, IDbDataParameter);

            return groupInfo.Rows.Cast<DataRow>().Select(GroupInfoEntity.ToEntity).ToArray();
        }

        /// <summary>
        /// Reads the current user's private connection cache ID, which SavePrivateConnections
        /// replaces with a new Guid on every save, so a changed value tells a caller the private
        /// connections were rewritten. Errors are logged silently and turned into null, so null
        /// covers both no value and a failed query.
        /// </summary>
        public override string GetPrivateConnectionCacheID()
        {
            try
            {
                var sql = Resources.Constants.SQLGetPrivateConnectionCacheId;
                sql = string.Format(sql, this.Database.SQLTablePrefix);

                var IDbDataParameter = new IDbDataParameter[] {
                    this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(SecurityManager.UserInfoID))
                };

                return Database.ExecuteScalar<string>(sql, IDbDataParameter);
            }
            catch (Exception e)
            {
                LogManager.LogSilentErrorWithoutErrorHandling(e);
                return null;
            }
        }

        /// <summary>
        /// Reads the current user's stored private connections, keyed by
        /// SecurityManager.UserInfoID. Like the cache ID read above, any exception is logged
        /// silently and returns null.
        /// </summary>
        public override string GetPrivateConnections()
        {
            try
            {
                var sql = Resources.Constants.SQLGetPrivateConnections;
                sql = string.Format(sql, this.Database.SQLTablePrefix);

                var IDbDataParameter = new IDbDataParameter[] {
                    this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(SecurityManager.UserInfoID))
                };
                return Database.ExecuteScalar<string>(sql, IDbDataParameter);
            }
            catch (Exception e)
            {
                LogManager.LogSilentErrorWithoutErrorHandling(e);
                return null;
            }
        }

        /// <summary>
        /// Returns null when repositories are not supported. Demo sources on a schema older than
        /// the repository-table transition go through GetRepositoriesLegacy. Otherwise all
        /// repositories are loaded, and the default one is filtered out unless includeDefault is
        /// set. For example, loaded rows {Default, A, B} yield {A, B} when includeDefault is false.
        /// </summary>
        public override RepositoryEntity[] GetRepositories(bool includeDefault = false)
        {
            if (this.IsRepositorySupported == false)
                return null;

            RepositoryEntity[] result;

            // In legacy, we don't have the repository table, so we unify them from Connection
            if (this.Database.DataSourceType == DataSourceType.Demo &&
                this.Database.Upgrader.DatabaseVersion < Constants.DatabaseVersionTransitionRepositoryTable)
                return this.GetRepositoriesLegacy(includeDefault);

            result = this.LoadRepositories(null);

            if (includeDefault)
                return result;
            else
                return result.Where(r => r.ID != ConnectionDefinitionManager.DefaultRepositoryID).ToArray();
        }
        /// <summary>
        /// Legacy path that does not filter anything out. With includeDefault false it returns the
        /// loaded repositories unchanged. With true it appends a synthesized default entry carrying
        /// DefaultRepositoryID, the localized default label, DateTime.MinValue for both dates and a
        /// fixed literal as both user names.
        /// </summary>
        public RepositoryEntity[] GetRepositoriesLegacy(bool includeDefault)
        {
            var reps = LoadRepositories(null);

            if (!includeDefault)
                return reps;

            var repositories = reps.ToList();
            repositories.Add(new RepositoryEntity()
            {
                ID = ConnectionDefinitionManager.DefaultRepositoryID,
                Name = UIResources.lblDefault,
                CreationDate = System.DateTime.MinValue,
                ModifiedDate = System.DateTime.MinValue,
                ModifiedLoggedUserName = "DVLS",
                ModifiedUserName = "DVLS"
            });

            return repositories.ToArray();
        }

        /// <summary>
        /// Returns null when repositories are unsupported, when the ID is null or empty, or when
        /// LoadRepositories finds nothing; otherwise the first loaded match.
        /// </summary>
        public override RepositoryEntity GetRepository(string repositoryID)
        {
            if (this.IsRepositorySupported == false)
                return null;

            if (string.IsNullOrEmpty(repositoryID))
                return null;

            var getRepositories = this.LoadRepositories(repositoryID);

            if (ArrayUtils.IsNullOrEmpty(getRepositories))
                return null;

            return getRepositories.FirstOrDefault();
        }

        /// <summary>
        /// Roles are the user rows whose user type is 1. GetUsers builds each RoleEntity through
        /// its three-argument constructor.
        /// </summary>
        public override RoleEntity[] GetRoles()
        {
            var users = GetUsers<RoleEntity>(UserTypeRole);

            return users;
        }

        /// <summary>
        /// Reads the serialized SecurityKeyInfo string from the user's account row and returns its
        /// TwoFactorInfo. An empty or null string returns null. Any exception, including one raised
        /// if deserialization yields null and its TwoFactorInfo is then read, is logged at debug
        /// level and becomes null.
        /// </summary>
        public override TwoFactorInfo GetTwoFactorInfo(Guid userInfoID)
        {
            try
            {
                var sql = Resources.Constants.SQLGetSecurityKeyInfoFromUserAccount;
                sql = string.Format(sql, this.Database.SQLTablePrefix);

                IDbDataParameter[] IDbDataParameter = new IDbDataParameter[] {
                    this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(userInfoID))
                };

                var securityKeyInfoString = Database.ExecuteScalar<string>(sql, IDbDataParameter);

                if (string.IsNullOrEmpty(securityKeyInfoString))
                    return null;

                var securityKeyInfo = SerializationManager.LoadObjectFromString<SecurityKeyInfo>(securityKeyInfoString, false);
                return securityKeyInfo.TwoFactorInfo;
            }
            catch (Exception e)
            {
                LogManager.LogDebug(e, false);
                return null;
            }
        }

        /// <summary>
        /// Finds the UserEntity of the logged-on user. It matches rows by both the logged-on name
        /// and the name AdjustUsername returns. Among several rows it prefers one whose Name equals
        /// the logged-on name ignoring case. The built entity is cached in cachedUser. When
        /// security is not supported, the base implementation answers instead.
        /// </summary>
        public override UserEntity GetUser()
        {
            if (this.IsSupported == false)
                return base.GetUser();


            var userNameLoggedOn = CurrentLoggedUserName;
            var userNameToUse = AdjustUsername(userNameLoggedOn);

            // The cache test uses ordinal, case-sensitive ==. For example, a cached name 'ADMIN'
            // and a logged-on name 'admin' miss here and trigger a new query, while the row
            // selection below would treat them as equal.
            if (cachedUser != null && (cachedUser.UserSecurity.Name == userNameLoggedOn || cachedUser.UserSecurity.Name == userNameToUse))
                return cachedUser;

            IDbDataParameter[] args = new IDbDataParameter[] {
                this.Database.CreateParameter(Resources.Constants.ParameterName, userNameLoggedOn),
                this.Database.CreateParameter(Resources.Constants.ParameterUserName, userNameToUse),
            };

            DataTable dt = null;
            DataRow user = null;

            var sql = Resources.Constants.SQLGetUser;

            sql = string.Format(sql, this.Database.SQLTablePrefix);

            dt = Database.GetData(sql, args);

            if (dt.Rows.Count > 0)
            {
                // The first row is the default choice; the loop below replaces it only when
                // another row's Name equals the logged-on name exactly apart from case.
                user = dt.Rows[0];

                // With a logged-on name of 'user1' and rows 'other' then 'USER1', the loop picks
                // 'USER1'. If no row matches, row 0 stays selected, and at Verbose level the log
                // lists every candidate name.
                if (dt.Rows.Count > 1)
                {
                    // Try very hard to find the user
                    foreach (DataRow row in dt.Rows)
                    {
                        if (((string)row["Name"]).Equals(userNameLoggedOn, StringComparison.OrdinalIgnoreCase) == true)
                        {
                            user = row;
                            break;
                        }
                    }

                    if (OptionManager.Options.IsDebugLevel(DebugLevel.Verbose))
                    {
                        var userNames = string.Empty;

                        foreach (DataRow row in dt.Rows)
                        {
                            userNames += System.Environment.NewLine + (string)row["Name"];
                        }

                        LogManager.LogDebug(string.Format(Resources.Constants.LogMultipleUsersFound, CurrentLoggedUserName, (string)user["Name"], userNames), DebugLevel.Verbose, false);
                    }
                }
            }

            UserAccountEntity userAccount = null;
            UserSecurityEntity userSecurity = null;
            UserProfileEntity userProfile = null;

            if (user != null)
            {
                userAccount = UserAccountEntity.ToEntity(user);
                userSecurity = UserSecurityEntity.ToEntity(user);

                // Without profile support an empty UserProfileEntity with the security ID is used,
                // so callers always get a non-null UserProfile.
                if (this.IsUserProfileSupported)
                    userProfile = UserProfileEntity.ToEntity(user);
                else
                {
                    userProfile = new UserProfileEntity();
                    userProfile.ID = userSecurity.ID;
                }

                this.cachedUser = new UserEntity(userAccount, userSecurity, userProfile as UserProfileEntity);
            }
            else
            {
                // Clearing the cache on a miss means that a later call for a user who was just
                // created queries again instead of returning a stale entity.
                this.cachedUser = null;
                LogManager.LogDebug(string.Format(Resources.Constants.LogUserNotFound, CurrentLoggedUserName), DebugLevel.Verbose, false);
            }
            
            return this.cachedUser;
        }

        /// <summary>
        /// Passing userId makes GetUsersSQL build its single-user query. The FirstOrDefault filter
        /// then keeps only the row whose UserSecurity.ID equals the requested id, or returns null.
        /// </summary>
        public override UserEntity GetUser(Guid userId)
        {
            var user = this.GetUsers<UserEntity>(UserTypeUser, userId).FirstOrDefault(u => u.UserSecurity.ID == userId);
            return user;
        }

        /// <summary>
        /// Returns -1 when the parent is not a database source; otherwise the scalar result of
        /// GetUserCount, formatted with the table prefix.
        /// </summary>
        public override int GetUserCount()
        {
            if (this.Database == null)
                return -1;

            var sql = Resources.Constants.GetUserCount;
            sql = string.Format(sql, this.Database.SQLTablePrefix);

            return Database.ExecuteScalar(sql, (IDbDataParameter[])null);
        }

        /// <summary>
        /// Returns an empty array, not null, when unsupported. The prefix is interpolated straight
        /// into the text here instead of going through string.Format. NULL GroupInfoId values are
        /// skipped, and the others are converted with StringUtils.ToGuid.
        /// </summary>
        public override Guid[] GetUserGroupInfos(Guid userInfoId)
        {
            if (!this.IsSupported)
                return new Guid[0];

            var args = new IDbDataParameter[] {  
                this.Database.CreateParameter(Resources.Constants.ParameterUserId, Database.GetGuidValue(userInfoId))
            };

            var sql = $"select GroupInfoId from {this.Database.SQLTablePrefix}UserGroupInfo where UserInfoId = @UserId";

            var dbConnection = this.Database.CreateDbConnection();

            try
            {
                this.Database.OpenConnection(dbConnection);

                var result = new List<Guid>();

                // The reader runs on this method's own open connection without a transaction, and
                // the connection is disposed in the finally below once the ids are collected.
                var dr = Database.ExecuteReader(sql, dbConnection, args);

                while (dr.Read())
                {
                    if (!dr.IsDBNull(0))
                        result.Add(StringUtils.ToGuid(dr[0]));
                }

                return result.ToArray();
            }
            finally
            {
                dbConnection?.Dispose();
            }
        }

        public override UserEntity[] GetUsers() 
        {
            var users = this.GetUsers<UserEntity>(UserTypeUser);
            return users;
        }

        /// <summary>
        /// Returns the Name of every row SQLGetLockedUser selects. DBNull.ToString() yields an
        /// empty string, so a NULL name becomes "" instead of throwing.
        /// </summary>
        public override string[] GetUsersLocked() 
        {
            var sql = Resources.Constants.SQLGetLockedUser;
            sql = string.Format(sql, this.Database.SQLTablePrefix);

            var dt = this.Database.GetData(sql, (IDbDataParameter[])null);

            List<string> list = new List<string>();

            foreach (DataRow row in dt.Rows)
            {
                list.Add(row["Name"].ToString());
            }

            return list.ToArray();
        }

        /// <summary>
        /// A repository counts as empty when the connection-index query returns no value at all.
        /// For example, with one connection row the scalar is non-null and the result is false.
        /// </summary>
        public override bool IsRepositoryEmpty(Guid repositoryID)
        {
            var sql = Resources.Constants.SQLGetConnectionIndexInRepository;

            sql = string.Format(sql, this.Database.SQLTablePrefix);

            var IDbDataParameter = new IDbDataParameter[] {
                this.Database.CreateParameter(Resources.Constants.ParameterRepositoryId, Database.GetGuidValue(repositoryID))
            };

            var id = Database.ExecuteScalar<object>(sql, IDbDataParameter);
            bool result = id == null;

            return result;
        }

        /// <summary>
        /// Clears cachedUser, so the next GetUser call queries the database again.
        /// </summary>
        public override void ResetUserCache()
        {
            cachedUser = null;
        }

        /// <summary>
        /// Saves a group info in one transaction. A duplicate rolls back, shows an error and
        /// returns NoItemSaved. Otherwise the group is updated when its ID exists and inserted when
        /// it does not, and the result says which. Exceptions roll back, log and show a message.
        /// </summary>
        public override SaveDataRowResult SaveGroupInfo(GroupInfoEntity groupInfo)
        {
            var result = SaveDataRowResult.NoItemSaved;

            var dbConnection = this.Database.CreateDbConnection();

            try
            {
                this.Database.OpenConnection(dbConnection);
                var dbTransaction = dbConnection.BeginTransaction();

                try
                {
                    // The duplicate check passes both the name and the ID to
                    // SQLIsDuplicateGroupInfo, and any non-null scalar counts as a duplicate. The
                    // return inside this block still runs the outer finally, so the connection is
                    // disposed.
                    if (GroupInfoIsDuplicate(groupInfo, dbTransaction))
                    {
                        this.Database.Rollback(dbTransaction);
                        UIService.ShowErrorMessage(MsgResources.TheGroupAlreadyExists, false);
                        return SaveDataRowResult.NoItemSaved;
                    }

                    var bGroupInfoExists = GroupInfoExists(groupInfo, dbTransaction);

                    if (bGroupInfoExists == true)
                        this.UpdateGroupInfo(groupInfo, dbTransaction);
                    else
                        this.AddGroupInfo(groupInfo, dbTransaction);

                    dbTransaction.Commit();

                    result = bGroupInfoExists ? SaveDataRowResult.ItemUpdated : SaveDataRowResult.ItemInserted;
                }
                catch (Exception e)
                {
                    this.Database.Rollback(dbTransaction);

                    this.Parent.LogError(e, true);

                    UIService.ShowValidationMessage(MsgResources.UnableToSaveTheGroupCrLfCrLf + e.Message);

                    result = SaveDataRowResult.NoItemSaved;
                }
            }
            finally
            {
                dbConnection?.Dispose();
            }
            
            return result;
        }

        /// <summary>
        /// Saves the current user's private connections. When no UserInfoID exists, it first
        /// creates an internal user info and reloads security so that SavePrivateConnections has an
        /// id to key the row on. It returns false only if that creation fails; a save failure is
        /// reported to the user inside SavePrivateConnections and this method still returns true.
        /// </summary>
        public override bool SavePersonalConnections(String content)
        {
            if (SecurityManager.UserInfoID == null)
            {
                // Do not Auto-create UserInfo if NoSecurity
                if (CreateInternalUserInfo() == false)
                    return false;
                // re-load security
                SecurityManager.LoadSecurity(this.Database);
            }

            SavePrivateConnections(content);
            return true;
        }

        /// <summary>
        /// Saves a repository in one transaction. A duplicate rolls back, shows an error and
        /// returns NoItemSaved. A new repository also gets a root connection saved into it within
        /// the same transaction, so the repository row and its root node commit or roll back
        /// together. Failures are logged but, unlike most save methods here, show no validation
        /// message.
        /// </summary>
        public override SaveDataRowResult SaveRepository(RepositoryEntity repository)
        {
            var result = SaveDataRowResult.NoItemSaved;

            var dbConnection = this.Database.CreateDbConnection();

            try
            {
                this.Database.OpenConnection(dbConnection);
                var dbTransaction = dbConnection.BeginTransaction();

                try
                {
                    if (RepositoryIsDuplicate(repository, dbTransaction))
                    {
                        this.Database.Rollback(dbTransaction);
                        UIService.ShowErrorMessage(MsgResources.TheRepositoryAlreadyExists, false);
                        return SaveDataRowResult.NoItemSaved;
                    }

                    // UpsertRepository returns true when the row already existed and was updated,
                    // which is the opposite meaning of UpsertUserAccount's return value.
                    var repositoryExists = UpsertRepository(repository, dbTransaction);

                    // Create the SingleFolder Gr Node
                    if (repositoryExists == false)
                    {
                        var connection = Connection.CreateRoot();
                        // When the data source is locked down by default, the new root receives
                        // the AllowEditAndView role override before it is saved.
                        if (DataSourceManager.DataSourceSettings.IsLockedDownByDefault)
                            connection.Security.RoleOverride = SecurityRoleOverride.AllowEditAndView;

                        // The root is saved through the currently active provider into the new
                        // repository's ID, using this transaction.
                        this.Database.SaveConnections(new Connection[] { connection }, dbTransaction, SecurityProviderManager.Provider, repository.ID);
                    }

                    dbTransaction.Commit();

                    result = repositoryExists ? SaveDataRowResult.ItemUpdated : SaveDataRowResult.ItemInserted;
                }
                catch (Exception e)
                {
                    this.Database.Rollback(dbTransaction);

                    this.Parent.LogError(e, true);

                    result = SaveDataRowResult.NoItemSaved;
                }
            }
            finally
            {
                dbConnection?.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Saves a role according to the saveElement flags. Unless saveElement is All, a set
        /// General flag saves only the repository assignment through SaveUserRepository in its own
        /// transaction and then clears that bit. If nothing is left, that result is returned. Any
        /// other remaining flag, or All, leads to a full upsert of account, security and group
        /// links in a new transaction. For example, General alone runs only SaveUserRepository,
        /// while General plus another flag runs both steps.
        /// </summary>
        public override SaveDataRowResult SaveRole(RoleEntity role, Guid[] userGroupInfos, SaveRoleElement saveElement)
        {
            SaveDataRowResult result = SaveDataRowResult.NoItemSaved;

            if (saveElement != SaveRoleElement.All)
            {
                if ((saveElement & SaveRoleElement.General) == SaveRoleElement.General)
                {
                    result = this.SaveUserRepository(role);

                    // Clearing the General bit lets the zero test below tell whether any other
                    // element still needs the full save.
                    saveElement = saveElement & ~SaveRoleElement.General;
                }

                if (saveElement == 0)
                    return result;
            }

            var dbConnection = this.Database.CreateDbConnection();

            try
            {
                this.Database.OpenConnection(dbConnection);
                var dbTransaction = dbConnection.BeginTransaction();

                try
                {
                    // The role and its group links are written in the same transaction, so a
                    // failure in the group links also undoes the account and security changes. The
                    // result follows UpsertRole: ItemUpdated when the security row already
                    // existed.
                    var roleExists = UpsertRole(role, dbTransaction);
                    SaveRoleInfoGroups(role, userGroupInfos, dbTransaction);
                    
                    dbTransaction.Commit();

                    result = roleExists ? SaveDataRowResult.ItemUpdated : SaveDataRowResult.ItemInserted;
                }
                catch (Exception e)
                {
                    // ProcessUnableToSaveUserInfo rolls back, may show a duplicate-login-email
                    // message, otherwise logs and shows a message, and returns NoItemSaved.
                    result = this.ProcessUnableToSaveUserInfo(dbTransaction, e);
                }
            }
            finally
            {
                dbConnection?.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Replaces the role's group links inside the caller's transaction. It deletes every link
        /// keyed by the role's UserSecurity.ID and then inserts one row per given group, so a null
        /// or empty array leaves the role with no groups. It returns true; exceptions propagate to
        /// the caller's rollback.
        /// </summary>
        public bool SaveRoleInfoGroups(RoleEntity role, Guid[] userGroupInfos, IDbTransaction dbTransaction)
        {
            var sql = Resources.Constants.SQLDeleteUserGroupInfos;

            Guid userRoleID = role.UserSecurity.ID;
            var userGroupInfoIDParameter = new IDbDataParameter[] {
                this.Database.CreateParameter(Resources.Constants.ParameterUserId, Database.GetGuidValue(userRoleID))
            };

            // Delete all groups
            Database.ExecuteNonQuery(string.Format(sql, this.Database.SQLTablePrefix), dbTransaction, userGroupInfoIDParameter);

            // Set the new ones
            AddUserGroupInfos(userRoleID, userGroupInfos, dbTransaction);

            return true;
        }

        /// <summary>
        /// Same replace-all step for a user, keyed by UserSecurity.ID. It is virtual so derived
        /// sources can change how user links are written.
        /// </summary>
        public virtual bool SaveUserInfoGroups(UserEntity user, Guid[] userGroupInfos, IDbTransaction dbTransaction)
        {
            var userGroupInfoIDParameter = new IDbDataParameter[] {
                this.Database.CreateParameter(Resources.Constants.ParameterUserId, Database.GetGuidValue(user.UserSecurity.ID))
            };

            // Delete all groups
            Database.ExecuteNonQuery(string.Format(Resources.Constants.SQLDeleteUserGroupInfos, this.Database.SQLTablePrefix), dbTransaction, userGroupInfoIDParameter);
            // Set the new ones
            AddUserGroupInfos(user.UserSecurity.ID, userGroupInfos, dbTransaction);

            return true;
        }

        /// <summary>
        /// Ensures a user info row exists, creating an internal one when UserInfoID is null, and
        /// then writes the protected user settings. If the creation fails, nothing is saved and
        /// nothing is reported from here.
        /// </summary>
        public override void SaveUserSettings()
        {
            if (SecurityManager.UserInfoID == null)
            {
                // Do not Auto-create UserInfo if NoSecurity
                if (CreateInternalUserInfo() == false)
                    return;
            }

            this.SaveUserSettingsInternal();
        }

        /// <summary>
        /// Changes only the in-memory cachedUser; nothing is written to the database. Without a
        /// cached user the call does nothing, and the value lasts until the cache is reset or
        /// replaced.
        /// </summary>
        public override void SetCachedUserOverrides(string value)
        {
            if (cachedUser == null)
                return;

            cachedUser.UserAccount.ConnectionOverrides = value;
        }

        /// <summary>
        /// UpdateUserSecurity consults this list on the parent's Security object. When that object
        /// is this class, only WindowsAccount is supported, so only users of that type get their
        /// ServerUserType written.
        /// </summary>
        public override ServerUserType[] SupportedServerUserTypes()
        {
            return new ServerUserType[] {
                ServerUserType.WindowsAccount
            };
        }

        /// <summary>
        /// Updates the account row matched by UserAccount.ID inside the caller's transaction. The
        /// two SQL variants differ only in the UserMustChangePasswordAtNextLogon column, which is
        /// included when the schema supports it, and the parameter arrays differ only by that one
        /// entry. The full name comes from GetFullName, and the metadata is the user's metadata
        /// serialized to XML.
        /// </summary>
        public virtual void UpdateUserAccount(UserEntity user, IDbTransaction dbTransaction)
        {
            string sql;

            IDbDataParameter[] args;

            if (IsUserMustChangePasswordAtNextLogonSupported)
            {
                sql = Resources.Constants.SQLUpdateUserAccount;

                args = new IDbDataParameter[] {
                    this.Database.CreateParameter(Resources.Constants.ParameterFullName, GetFullName(user)),
                    this.Database.CreateParameter(Resources.Constants.ParameterIsTemplate, user.UserAccount.IsTemplate),
                    this.Database.CreateParameter(Resources.Constants.ParameterEmail, user.UserAccount.Email),
                    this.Database.CreateParameter(Resources.Constants.ParameterMetaData, user.GetMetaData().ToXml()),
                    this.Database.CreateParameter(Resources.Constants.ParameterDataUser, user.UserSecurity.GetProtectUserSettings()),
                    this.Database.CreateParameter(Resources.Constants.ParameterModified, DateTime.UtcNow),
                    this.Database.CreateParameter(Resources.Constants.ParameterWindowsUserName, ToDBString(SecurityManager.CurrentWindowsUserName, 0)),
                    this.Database.CreateParameter(Resources.Constants.ParameterLoggedUserName, ToDBString(SecurityManager.CurrentLoggedUserName, 0)),
                    this.Database.CreateParameter(Resources.Constants.ParameterUserMustChangePasswordAtNextLogon, user.UserAccount.UserMustChangePasswordAtNextLogon),
                    this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(user.UserAccount.ID))
                };
            }
            else
            {
                sql = Resources.Constants.SQLUpdateUserAccount_Old;

                args = new IDbDataParameter[] {
                    this.Database.CreateParameter(Resources.Constants.ParameterFullName, GetFullName(user)),
                    this.Database.CreateParameter(Resources.Constants.ParameterIsTemplate, user.UserAccount.IsTemplate),
                    this.Database.CreateParameter(Resources.Constants.ParameterEmail, user.UserAccount.Email),
                    this.Database.CreateParameter(Resources.Constants.ParameterMetaData, user.GetMetaData().ToXml()),
                    this.Database.CreateParameter(Resources.Constants.ParameterDataUser, user.UserSecurity.GetProtectUserSettings()),
                    this.Database.CreateParameter(Resources.Constants.ParameterModified, DateTime.UtcNow),
                    this.Database.CreateParameter(Resources.Constants.ParameterWindowsUserName, ToDBString(SecurityManager.CurrentWindowsUserName, 0)),
                    this.Database.CreateParameter(Resources.Constants.ParameterLoggedUserName, ToDBString(SecurityManager.CurrentLoggedUserName, 0)),
                    this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(user.UserAccount.ID))
                };
            }

            this.Database.ExecuteNonQuery(string.Format(sql, this.Database.SQLTablePrefix), dbTransaction, args);
        }

        /// <summary>
        /// Answers from the data source's PromptForOfflinePassword setting. Never accepts every
        /// password. The default-password option rejects a null securityInfo and otherwise defers
        /// to ValidateDefaultOfflinePassword, which returns true here unless overridden. Every
        /// other setting returns false.
        /// </summary>
        public override bool ValidateOfflinePassword(SecurityInfo securityInfo)
        {
            switch (ConnectionManager.DataSourceSettings.PromptForOfflinePassword)
            {
                case PromptForOfflinePassword.Never:
                    return true;
                case PromptForOfflinePassword.AllowDaldevelDefaultPassword:
                    if (securityInfo == null)
                        return false;

                    return this.ValidateDefaultOfflinePassword(securityInfo);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Runs a parameterless statement on the transaction when one is given, otherwise on the
        /// bare connection. Exceptions are logged at debug level and the SQL text is appended to
        /// failedCommands instead of being thrown, so a sequence of optional commands can continue.
        /// ShowFailedCommandsWarning later lists the collected statements, and
        /// ProcessUnableToSaveUserInfo clears the list when the whole save fails.
        /// </summary>
        internal void ExecuteNonQuery(string sql, IDbConnection dbConnection, IDbTransaction dbTransaction, List<string> failedCommands)
        {
            try
            {
                if (dbTransaction == null)
                    this.Database.ExecuteNonQuery(sql, dbConnection, null);
                else
                    this.Database.ExecuteNonQuery(sql, dbTransaction, null);
            }
            catch (Exception e)
            {
                LogManager.LogDebug(e, false);

                if (failedCommands != null)
                    failedCommands.Add(sql);
            }
        }
        /// <summary>
        /// Returns the name unchanged here. GetUser queries with both the original and the adjusted
        /// name and accepts a cached user matching either one, so an override can map login names
        /// to stored names.
        /// </summary>
        internal virtual string AdjustUsername(string userNameLoggedOn) 
        {
            return userNameLoggedOn;
        }
        
        /// <summary>
        /// Returns true here; derived sources can override it to check the default offline
        /// password.
        /// </summary>
        internal virtual bool ValidateDefaultOfflinePassword(SecurityInfo securityInfo)
        {
            return true;
        }

        /// <summary>
        /// Rewrites a user's custom role rows inside the caller's transaction. It returns early on
        /// a null user, a null transaction or no custom security object. The steps are a delete
        /// statement, three prepared commands for check, update and insert, one loop pass per
        /// custom role, and a final clean-up statement. For example, with roles [r1, r2] where only
        /// r1 has a row, r1 is updated and r2 inserted.
        /// </summary>
        internal virtual void SaveCustomRoles(UserEntity user, IDbTransaction dbTransaction)
        {
            if (user == null)
                return;

            if (dbTransaction == null)
                return;

            var customSecurity = user.UserSecurity.GetCustomSecurityObject();

            if (customSecurity == null)
                return;

            var sql = Resources.Constants.SQLDeleteUserCustomRoles;

            // SQLSchema is supplied as format argument 1 alongside the table prefix for the
            // delete, update and insert texts; the check and clean-up texts receive only the
            // prefix.
            this.Database.ExecuteNonQuery(string.Format(sql, this.Database.SQLTablePrefix, this.Database.SQLSchema), dbTransaction, new IDbDataParameter[]
            {
                this.Database.CreateParameter(Resources.Constants.ParameterUserAccountId, Database.GetGuidValue(user.UserSecurity.ID))
            });

            sql = Resources.Constants.SQLCheckUserCustomRole;

            // Commands created directly on the connection must have Transaction set explicitly,
            // because ADO.NET providers such as SqlClient refuse to run a command on a connection
            // with a pending local transaction unless that command is enlisted in it.
            var checkCommand = this.Database.CreateDbCommand(string.Format(sql, this.Database.SQLTablePrefix), dbTransaction.Connection);
            checkCommand.Transaction = dbTransaction;
            checkCommand.Parameters.Add(this.Database.CreateParameter(Resources.Constants.ParameterUserAccountId, Database.GetGuidValue(user.UserSecurity.ID)));
            // The RoleId parameter starts with a freshly generated Guid and is kept in a variable
            // so the loop can reassign its Value for each role, reusing the prepared command.
            var checkRoleParameter = this.Database.CreateParameter(Resources.Constants.ParameterRoleId, Database.GetGuidValue(Guid.NewGuid()));
            checkCommand.Parameters.Add(checkRoleParameter);
            this.Database.PrepareDbCommand(checkCommand);

            sql = Resources.Constants.SQLUpdateUserCustomRole;

            var updateCommand = this.Database.CreateDbCommand(string.Format(sql, this.Database.SQLTablePrefix, this.Database.SQLSchema), dbTransaction.Connection);
            updateCommand.Transaction = dbTransaction;
            updateCommand.Parameters.Add(this.Database.CreateParameter(Resources.Constants.ParameterUserAccountId, Database.GetGuidValue(user.UserSecurity.ID)));
            var updateRoleParameter = this.Database.CreateParameter(Resources.Constants.ParameterRoleId, Database.GetGuidValue(Guid.NewGuid()));
            updateCommand.Parameters.Add(updateRoleParameter);
            this.Database.PrepareDbCommand(updateCommand);

            sql = Resources.Constants.SQLInsertUserCustomRole;

            var insertCommand = this.Database.CreateDbCommand(string.Format(sql, this.Database.SQLTablePrefix, this.Database.SQLSchema), dbTransaction.Connection);
            insertCommand.Transaction = dbTransaction;
            insertCommand.Parameters.Add(this.Database.CreateParameter(Resources.Constants.ParameterUserAccountId, Database.GetGuidValue(user.UserSecurity.ID)));
            var insertRoleParameter = this.Database.CreateParameter(Resources.Constants.ParameterRoleId, Database.GetGuidValue(Guid.NewGuid()));
            insertCommand.Parameters.Add(insertRoleParameter);
            this.Database.PrepareDbCommand(insertCommand);

            var customRoles = customSecurity.CustomRoles;

            for (int i = 0; i < customRoles.Length; i += 1)
            {
                var roleId = customRoles[i];

                // All three commands get the same role id before the check runs, so whichever of
                // insert or update follows targets that role.
                checkRoleParameter.Value = Database.GetGuidValue(roleId);
                updateRoleParameter.Value = Database.GetGuidValue(roleId);
                insertRoleParameter.Value = Database.GetGuidValue(roleId);

                // ADO.NET ExecuteScalar returns null when the query yields no rows, which selects
                // the insert; a DBNull or any value means a row exists and selects the update.
                if (checkCommand.ExecuteScalar() == null)
                    insertCommand.ExecuteNonQuery();
                else
                    updateCommand.ExecuteNonQuery();
            }

            sql = Resources.Constants.SQLCleanUserCustomRoles;

            this.Database.ExecuteNonQuery(string.Format(sql, this.Database.SQLTablePrefix), dbTransaction, new IDbDataParameter[]
            {
                this.Database.CreateParameter(Resources.Constants.ParameterUserAccountId, Database.GetGuidValue(user.UserSecurity.ID))
            });
        }
        
        /// <summary>
        /// Inserts the security row inside the caller's transaction. Base columns are always
        /// written. Each enabled feature (login email, repositories, licences, licence type)
        /// appends a column fragment, a values fragment and a parameter, in the same order, and all
        /// of them are placed into SQLInsertUserSecurity as format arguments 1 and 2. For example,
        /// with only repositories and licences on, two column fragments and two SQLValuesAdd
        /// fragments are added.
        /// </summary>
        protected virtual void InsertUserSecurity(UserEntity user, IDbTransaction dbTransaction) 
        {
            string sql;

            object serverUserType = user.UserSecurity.ServerUserType;

            // An empty UPN is sent as null rather than as an empty string; the created and
            // modified audit fields both use the current UTC time and user names.
            var sqlList = new List<IDbDataParameter>() {    
                this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(user.UserSecurity.ID)),
                this.Database.CreateParameter(Resources.Constants.ParameterName, user.UserSecurity.Name),
                this.Database.CreateParameter(Resources.Constants.ParameterUserType, user.UserSecurity.UserType),
                this.Database.CreateParameter(Resources.Constants.ParameterIsAdmin, user.UserSecurity.IsAdministrator),
                this.Database.CreateParameter(Resources.Constants.ParameterIsEnabled, user.UserSecurity.IsEnabled),
                this.Database.CreateParameter(Resources.Constants.ParameterCanAdd, user.UserSecurity.CanAdd),
                this.Database.CreateParameter(Resources.Constants.ParameterCanDelete, user.UserSecurity.CanDelete),
                this.Database.CreateParameter(Resources.Constants.ParameterCanEdit, user.UserSecurity.CanEdit),
                this.Database.CreateParameter(Resources.Constants.ParameterDataCustomSecurity, user.UserSecurity.GetProtectCustomSecurity()),
                this.Database.CreateParameter(Resources.Constants.ParameterWindowsUserName, ToDBString(SecurityManager.CurrentWindowsUserName, 0)),
                this.Database.CreateParameter(Resources.Constants.ParameterLoggedUserName, ToDBString(SecurityManager.CurrentLoggedUserName, 0)),
                this.Database.CreateParameter(Resources.Constants.ParameterModified, DateTime.UtcNow),
                this.Database.CreateParameter(Resources.Constants.ParameterCreatedWindowsUserName, ToDBString(SecurityManager.CurrentWindowsUserName, 0)),
                this.Database.CreateParameter(Resources.Constants.ParameterCreatedLoggedUserName, ToDBString(SecurityManager.CurrentLoggedUserName, 0)),
                this.Database.CreateParameter(Resources.Constants.ParameterCreated, DateTime.UtcNow),
                this.Database.CreateParameter(Resources.Constants.ParameterServerUserType, serverUserType),
                this.Database.CreateParameter(Resources.Constants.ParameterHasAccessRDM, user.UserSecurity.HasAccessRDM),
                this.Database.CreateParameter(Resources.Constants.ParameterHasAccessPVM, user.UserSecurity.HasAccessPVM),
                this.Database.CreateParameter(Resources.Constants.ParameterHasAccessWeb, user.UserSecurity.HasAccessWeb),
                this.Database.CreateParameter(Resources.Constants.ParameterHasAccessWebLogin, user.UserSecurity.HasAccessWebLogin),
                this.Database.CreateParameter(Resources.Constants.ParameterHasAccessLauncher, user.UserSecurity.HasAccessLauncher),
                this.Database.CreateParameter(Resources.Constants.ParameterUPN, user.UserSecurity.UPN.Length == 0 ? null : user.UserSecurity.UPN),
            };

            var sqlStringInsertAdd = string.Empty;
            var sqlStringValuesAdd = string.Empty;

            if (this.IsLoginEmailSupported)
            {
                // The login email is trimmed, and a null or empty result is stored as DBNull.Value
                // instead of an empty string.
                var loginEmail = string.Empty;

                if (!string.IsNullOrEmpty(user.UserSecurity.LoginEmail))
                    loginEmail = user.UserSecurity.LoginEmail.Trim();

                sqlStringInsertAdd += Resources.Constants.SQLInsertLoginEmail;
                sqlStringValuesAdd += Resources.Constants.SQLValuesAdd;
                sqlList.Add(this.Database.CreateParameter(Resources.Constants.ParameterLoginEmail, string.IsNullOrEmpty(loginEmail) ? DBNull.Value : (object)loginEmail));
            }

            if (this.IsRepositorySupported)
            {
                sqlStringInsertAdd += Resources.Constants.SQLInsertRepositories;
                sqlStringValuesAdd += Resources.Constants.SQLValuesAdd;
                sqlList.Add(this.Database.CreateParameter(Resources.Constants.ParameterRepositories, user.UserSecurity.Repositories));
            }

            if (this.IsLicensesSupported)
            {
                sqlStringInsertAdd += Resources.Constants.SQLInsertLicenses;
                sqlStringValuesAdd += Resources.Constants.SQLValuesAdd;
                sqlList.Add(this.Database.CreateParameter(Resources.Constants.ParameterLicenses, user.UserSecurity.Assigned));
            }

            if (this.IsUserLicenceTypeModeSupported)
            {
                sqlStringInsertAdd += Resources.Constants.SQLInsertUserLicenceType;
                sqlStringValuesAdd += Resources.Constants.SQLValuesAdd;
                sqlList.Add(this.Database.CreateParameter(Resources.Constants.ParameterUserLicenceType, user.UserSecurity.UserLicenceType));
            }

            sql = string.Format(Resources.Constants.SQLInsertUserSecurity, this.Database.SQLTablePrefix, sqlStringInsertAdd, sqlStringValuesAdd);

            this.Database.ExecuteNonQuery(sql, dbTransaction, sqlList.ToArray());
        }

        /// <summary>
        /// Roles take their name from UserAccount.FullName. Users combine their profile names:
        /// LastName alone when FirstName is empty, FirstName alone when LastName is empty,
        /// otherwise both joined by a space. For example, 'A' and 'B' give 'A B', and two empty
        /// names return the LastName value as it is.
        /// </summary>
        protected static string GetFullName(UserEntity user) 
        {
            if (user.UserSecurity.UserType == UserTypeRole)
            {
                return user.UserAccount.FullName;
            }

            if (string.IsNullOrEmpty(user.UserProfile.FirstName))
                return user.UserProfile.LastName;
            else if (string.IsNullOrEmpty(user.UserProfile.LastName))
                return user.UserProfile.FirstName;
            else
                return user.UserProfile.FirstName + " " + user.UserProfile.LastName;
        }

        /// <summary>
        /// Inserts a group info row inside the caller's transaction. The MetaData column holds the
        /// XML of a new entity built from just the ID, Description and Name, so no other property
        /// of the passed object is serialized into it.
        /// </summary>
        protected void AddGroupInfo(GroupInfoEntity groupInfo, IDbTransaction dbTransaction)
        {
            var sql = Resources.Constants.SQLAddUserGroupInfo;

            var groupInfoCopy = new GroupInfoEntity()
            {
                ID = groupInfo.ID,
                Description = groupInfo.Description,
                Name = groupInfo.Name
            };

            var sqlList = new List<IDbDataParameter>() {    
                this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(groupInfo.ID)),
                this.Database.CreateParameter(Resources.Constants.ParameterName, groupInfo.Name),
                this.Database.CreateParameter(Resources.Constants.ParameterDescription, groupInfo.Description),
                this.Database.CreateParameter(Resources.Constants.ParameterCreated, DateTime.UtcNow),
                this.Database.CreateParameter(Resources.Constants.ParameterCreatedLoggedUserName, ToDBString(SecurityManager.CurrentWindowsUserName, 0)),
                this.Database.CreateParameter(Resources.Constants.ParameterCreatedWindowsUserName, ToDBString(SecurityManager.CurrentLoggedUserName, 0)),
                this.Database.CreateParameter(Resources.Constants.ParameterMetaData, groupInfoCopy.ToXml())
            };

            this.Database.ExecuteNonQuery(string.Format(sql, this.Database.SQLTablePrefix), dbTransaction, sqlList.ToArray());
        }

        /// <summary>
        /// Inserts one link row per group id, each with a new Guid id and the current UTC time. A
        /// null or empty array inserts nothing, and a Guid repeated in the array produces one row
        /// per occurrence, since nothing here removes repeats.
        /// </summary>
        protected void AddUserGroupInfos(Guid userInfoID, Guid[] userGroupInfos, IDbTransaction dbTransaction)
        {
            var sql = Resources.Constants.SQLAddUserGroupInfo_Old;

            if (ArrayUtils.IsNullOrEmpty(userGroupInfos) == true)
                return;

            for (int i = 0; i < userGroupInfos.Length; i += 1)
            {
                var groupInfoId = userGroupInfos[i];

                var sqlList = new List<IDbDataParameter>() {    
                    this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(Guid.NewGuid())),
                    this.Database.CreateParameter(Resources.Constants.ParameterUserId, userInfoID),
                    this.Database.CreateParameter(Resources.Constants.ParameterGroupInfoId, groupInfoId),
                    this.Database.CreateParameter(Resources.Constants.ParameterCreated, DateTime.UtcNow),
                };

                this.Database.ExecuteNonQuery(string.Format(sql, this.Database.SQLTablePrefix), dbTransaction, sqlList.ToArray());
            }
        }

        /// <summary>
        /// Returns null when unsupported. Otherwise it loads users or roles of the given type on a
        /// dedicated connection, optionally limited to one security id, and builds a T for each row
        /// from its account, security and profile parts. T needs a public constructor taking those
        /// three entities, or Activator.CreateInstance throws MissingMethodException at run time.
        /// </summary>
        protected virtual T[] GetUsers<T>(int userType, Guid? userId = null) where T : UserEntity 
        {
            if (this.IsSupported == false)
                return null;

            var sql = this.GetUsersSQL(userId);

            var dbConnection = this.Database.CreateDbConnection();

            try
            {
                this.Database.OpenConnection(dbConnection);

                var arrayList = new List<IDbDataParameter> {
                    this.Database.CreateParameter (Resources.Constants.ParameterUserType, userType),
                };

                // The UserSecurityId parameter is added only with a userId, matching GetUsersSQL,
                // which adds its single-user filter only in that case.
                if (userId != null)
                    arrayList.Add(this.Database.CreateParameter(Resources.Constants.ParameterUserSecurityId, Database.GetGuidValue(userId.Value)));

                var users = new List<T>();

                foreach (DataRow row in Database.GetData(sql, arrayList.ToArray(), dbConnection).Rows)
                {
                    UserAccountEntity userAccount;
                    UserSecurityEntity userSecurity;
                    UserProfileEntity userProfile;

                    userSecurity = UserSecurityEntity.ToEntity(row);
                    userAccount = UserAccountEntity.ToEntity(row);

                    // As in GetUser, a missing profile feature yields an empty profile whose ID is
                    // copied from the security ID.
                    if (this.IsUserProfileSupported)
                        userProfile = UserProfileEntity.ToEntity(row);
                    else
                    {
                        userProfile = new UserProfileEntity();
                        userProfile.ID = userSecurity.ID;
                    }

                    var user = (T)Activator.CreateInstance(typeof(T), userAccount, userSecurity, userProfile);

                    users.Add(user);
                }

                return users.ToArray();
            }
            finally
            {
                dbConnection?.Dispose();
            }
        }

        /// <summary>
        /// Builds the user query from the SQLGetUserInfo_PMOnly template, supplying the core model,
        /// a PM owner filter and the table prefix as arguments 0, 1 and 2. For a single user, the
        /// core model becomes SQLGetUserInfo_None when accounts are supported, and the PM owner
        /// filter is added. For a list, the core model's own placeholder is filled with the licence
        /// filter when licences are supported, or left empty.
        /// </summary>
        protected virtual string GetUsersSQL(Guid? userId = null) 
        {
            var sqlCoreModel = Resources.Constants.SQLGetUserInfo_CoreModel;
            var sqlPMOnly = Resources.Constants.SQLGetUserInfo_PMOnly;
            var pmOwnerId = string.Empty;

            if (userId != null)
            {
                if (this.IsUserAccountSupported)
                    sqlCoreModel = Resources.Constants.SQLGetUserInfo_None;
     
                pmOwnerId = Resources.Constants.SQLFilterOutPmUserAccount;
            }
            else
            {
                if (this.IsLicensesSupported)
                    sqlCoreModel = string.Format(sqlCoreModel, Resources.Constants.SQLFilterOutLicenseAssignedUserOrUnbound);
                else
                    sqlCoreModel = string.Format(sqlCoreModel, string.Empty);
            }

            return string.Format(sqlPMOnly, sqlCoreModel, pmOwnerId, this.Database.SQLTablePrefix);
        }

        /// <summary>
        /// Reports a duplicate when SQLIsDuplicateGroupInfo, given the group's name and ID, returns
        /// any non-null value inside the transaction.
        /// </summary>
        protected virtual bool GroupInfoIsDuplicate(GroupInfoEntity groupInfo, IDbTransaction dbTransaction)
        {
            var sql = Resources.Constants.SQLIsDuplicateGroupInfo;

            var IDbDataParameter = new IDbDataParameter[] {
                this.Database.CreateParameter(Resources.Constants.ParameterName, groupInfo.Name) ,
                this.Database.CreateParameter(Resources.Constants.ParameterId, groupInfo.ID) ,
            };

            sql = string.Format(sql, this.Database.SQLTablePrefix);
            var id = Database.ExecuteScalar<object>(sql, dbTransaction, IDbDataParameter);
            bool result = id != null;

            return result;
        }

        /// <summary>
        /// A group counts as existing when a row with its ID is found inside the transaction;
        /// SaveGroupInfo uses this to choose between update and insert.
        /// </summary>
        protected virtual bool GroupInfoExists(GroupInfoEntity groupInfo, IDbTransaction dbTransaction)
        {
            var sql = Resources.Constants.SQLCheckExistsGroupInfo;

            var IDbDataParameter = new IDbDataParameter[] {
                this.Database.CreateParameter(Resources.Constants.ParameterId, groupInfo.ID)
            };

            sql = string.Format(sql, this.Database.SQLTablePrefix);

            var id = Database.ExecuteScalar<object>(sql, dbTransaction, IDbDataParameter);
            bool result = id != null;

            return result;
        }
        
        /// <summary>
        /// Inserts the account row inside the caller's transaction, using the same two SQL variants
        /// as UpdateUserAccount. Created and Modified come from separate DateTime.UtcNow calls, so
        /// the two stored times may differ slightly.
        /// </summary>
        protected virtual void InsertUserAccount(UserEntity user, IDbTransaction dbTransaction) 
        {
            string sql;

            IDbDataParameter[] args;

            if (IsUserMustChangePasswordAtNextLogonSupported)
            {
                sql = Resources.Constants.SQLInsertIntoUserAccount;

                args = new IDbDataParameter[] {
                    this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(user.UserAccount.ID)),
                    this.Database.CreateParameter(Resources.Constants.ParameterFullName, GetFullName(user)),
                    this.Database.CreateParameter(Resources.Constants.ParameterIsTemplate, user.UserAccount.IsTemplate),
                    this.Database.CreateParameter(Resources.Constants.ParameterEmail, user.UserAccount.Email),
                    this.Database.CreateParameter(Resources.Constants.ParameterMetaData, user.GetMetaData().ToXml()),
                    this.Database.CreateParameter(Resources.Constants.ParameterDataUser, user.UserSecurity.GetProtectUserSettings()
                    ),
                    this.Database.CreateParameter(Resources.Constants.ParameterCreated, DateTime.UtcNow),
                    this.Database.CreateParameter(Resources.Constants.ParameterCreatedWindowsUserName, ToDBString(SecurityManager.CurrentWindowsUserName, 0)),
                    this.Database.CreateParameter(Resources.Constants.ParameterCreatedLoggedUserName, ToDBString(SecurityManager.CurrentLoggedUserName, 0)),
                    this.Database.CreateParameter(Resources.Constants.ParameterModified, DateTime.UtcNow),
                    this.Database.CreateParameter(Resources.Constants.ParameterWindowsUserName, ToDBString(SecurityManager.CurrentWindowsUserName, 0)),
                    this.Database.CreateParameter(Resources.Constants.ParameterLoggedUserName, ToDBString(SecurityManager.CurrentLoggedUserName, 0)),
                    this.Database.CreateParameter(Resources.Constants.ParameterUserMustChangePasswordAtNextLogon, user.UserAccount.UserMustChangePasswordAtNextLogon),
                };
            }
            else
            {
                sql = Resources.Constants.SQLInsertIntoUserAccount_Old;

                args = new IDbDataParameter[] {
                    this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(user.UserAccount.ID)),
                    this.Database.CreateParameter(Resources.Constants.ParameterFullName, GetFullName(user)),
                    this.Database.CreateParameter(Resources.Constants.ParameterIsTemplate, user.UserAccount.IsTemplate),
                    this.Database.CreateParameter(Resources.Constants.ParameterEmail, user.UserAccount.Email),
                    this.Database.CreateParameter(Resources.Constants.ParameterMetaData, user.GetMetaData().ToXml()),
                    this.Database.CreateParameter(Resources.Constants.ParameterDataUser, user.UserSecurity.GetProtectUserSettings()
                    ),
                    this.Database.CreateParameter(Resources.Constants.ParameterCreated, DateTime.UtcNow),
                    this.Database.CreateParameter(Resources.Constants.ParameterCreatedWindowsUserName, ToDBString(SecurityManager.CurrentWindowsUserName, 0)),
                    this.Database.CreateParameter(Resources.Constants.ParameterCreatedLoggedUserName, ToDBString(SecurityManager.CurrentLoggedUserName, 0)),
                    this.Database.CreateParameter(Resources.Constants.ParameterModified, DateTime.UtcNow),
                    this.Database.CreateParameter(Resources.Constants.ParameterWindowsUserName, ToDBString(SecurityManager.CurrentWindowsUserName, 0)),
                    this.Database.CreateParameter(Resources.Constants.ParameterLoggedUserName, ToDBString(SecurityManager.CurrentLoggedUserName, 0)),
                };
            }

            this.Database.ExecuteNonQuery(string.Format(sql, this.Database.SQLTablePrefix), dbTransaction, args);
        }

        /// <summary>
        /// Inserts the profile row inside the caller's transaction. Each text value goes through
        /// ToDBString with a length from the MaxLength constants, 5 for the country code and 15 for
        /// the culture. Phone-number and job-title columns are appended when supported, as values
        /// and columns fragments passed as format arguments 1 and 2.
        /// </summary>
        protected virtual void InsertUserProfile(UserEntity user, IDbTransaction dbTransaction)  
        {
            var sql = Resources.Constants.SQLInsertIntoUserProfile;

            var sqlInsertAdd = new List<IDbDataParameter>() {    
                this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(user.UserProfile.ID)),
                this.Database.CreateParameter(Resources.Constants.ParameterUserAccountId, Database.GetGuidValue(user.UserProfile.UserID)),
                this.Database.CreateParameter(Resources.Constants.ParameterName, ToDBString(user.UserSecurity.Name, Resources.Constants.MaxLengthLongText)),
                this.Database.CreateParameter(Resources.Constants.ParameterFirstName, ToDBString(user.UserProfile.FirstName, Resources.Constants.MaxLengthLongText)),
                this.Database.CreateParameter(Resources.Constants.ParameterLastName, ToDBString(user.UserProfile.LastName, Resources.Constants.MaxLengthLongText)),
                this.Database.CreateParameter(Resources.Constants.ParameterCompanyName, ToDBString(user.UserProfile.CompanyName, Resources.Constants.MaxLengthLongText)),
                this.Database.CreateParameter(Resources.Constants.ParameterPhone, ToDBString(user.UserProfile.Phone, Resources.Constants.MaxLengthShortText)),
                this.Database.CreateParameter(Resources.Constants.ParameterFax, ToDBString(user.UserProfile.Fax, Resources.Constants.MaxLengthShortText)),
                this.Database.CreateParameter(Resources.Constants.ParameterState, ToDBString(user.UserProfile.State, Resources.Constants.MaxLengthShortText)),
                this.Database.CreateParameter(Resources.Constants.ParameterAddress, ToDBString(user.UserProfile.Address, Resources.Constants.MaxLengthLongText)),
                this.Database.CreateParameter(Resources.Constants.ParameterCountryCode, ToDBString(user.UserProfile.CountryCode, 5)),
                this.Database.CreateParameter(Resources.Constants.ParameterCountryName, ToDBString(user.UserProfile.CountryName, Resources.Constants.MaxLengthLongText)),
                this.Database.CreateParameter(Resources.Constants.ParameterGravatarEmail, ToDBString(user.UserProfile.GravatarEmail, Resources.Constants.MaxLengthLongText)),
                this.Database.CreateParameter(Resources.Constants.ParameterCreated, DateTime.UtcNow),
                this.Database.CreateParameter(Resources.Constants.ParameterCulture, ToDBString(user.UserProfile.Culture, 15)),
            };

            var values = string.Empty;
            var columns = string.Empty;

            if (IsUserProfilePhoneNumbersSupported)
            {
                // The phone block assigns the fragments, and the job-title block below appends to
                // them, so both sets appear when both features are on.
                values = Resources.Constants.SQLValuesUserProfilePhoneNumbers;
                columns = Resources.Constants.SQLInsertUserProfileColumns;
                sqlInsertAdd.Add(this.Database.CreateParameter(Resources.Constants.ParameterWorkphone, ToDBString(user.UserProfile.Workphone, Resources.Constants.MaxLengthShortText)));
                sqlInsertAdd.Add(this.Database.CreateParameter(Resources.Constants.ParameterCellPhone, ToDBString(user.UserProfile.CellPhone, Resources.Constants.MaxLengthShortText)));
            }

            if (IsUserProfileJobTitleSupported)
            {
                values += Resources.Constants.SQLValuesUserProfileJobTitle;
                columns += Resources.Constants.SQLInsertUserProfileColumns;
                sqlInsertAdd.Add(this.Database.CreateParameter(Resources.Constants.ParameterJobTitle, ToDBString(user.UserProfile.JobTitle, Resources.Constants.MaxLengthJobTitle))); 
                sqlInsertAdd.Add(this.Database.CreateParameter(Resources.Constants.ParameterDepartment, ToDBString(user.UserProfile.Department, Resources.Constants.MaxLengthJobTitle)));
            }

            sql = string.Format(sql, this.Database.SQLTablePrefix, values, columns);

            this.Database.ExecuteNonQuery(sql, dbTransaction, sqlInsertAdd.ToArray());
        }

        /// <summary>
        /// A null or empty email is never reported as in use. Otherwise any non-null scalar from
        /// SQLIsLoginEmailAlreadyInUse, queried with the email and the user's id, means the email
        /// is taken.
        /// </summary>
        protected bool IsLoginEmailAlreadyInUsed(string userId, string loginEmail)
        {
            if (string.IsNullOrEmpty(loginEmail))
                return false;

            var IDbDataParameter = new IDbDataParameter[] {
                this.Database.CreateParameter(Resources.Constants.ParameterLoginEmail, loginEmail),
                this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(userId))
            };

            var sql = string.Format(Resources.Constants.SQLIsLoginEmailAlreadyInUse, this.Database.SQLTablePrefix);
            return Database.ExecuteScalar<object>(sql, IDbDataParameter) != null;
        }

        /// <summary>
        /// Shared failure path for repository saves: it rolls back, logs, shows the exception
        /// message under the user-save text and returns NoItemSaved.
        /// </summary>
        protected SaveDataRowResult ProcessUnableToSaveRepository(IDbTransaction dbTransaction, Exception e)
        {
            this.Database.Rollback(dbTransaction);

            this.Parent.LogError(e, true);

            UIService.ShowValidationMessage(MsgResources.UnableToSaveTheUserInTheDatabaseCrLfCrLf + e.Message);

            return SaveDataRowResult.NoItemSaved;
        }

        protected SaveDataRowResult ProcessUnableToSaveUserInfo(Exception e)
        {
            return ProcessUnableToSaveUserInfo(null, e, null);
        }

        /// <summary>
        /// Shared failure path for user saves. It rolls back first. A SqlException whose number is
        /// the duplicate-key code and whose message names the login-email index gets its own
        /// message and returns without logging. Other errors are logged and shown with a MySQL
        /// privilege text when both message fragments appear and the parent is a
        /// MySQLConnectionDataSource, or the generic text otherwise. failedCommands is cleared, so
        /// no later partial-success warning repeats them.
        /// </summary>
        protected SaveDataRowResult ProcessUnableToSaveUserInfo(IDbTransaction dbTransaction, Exception e, List<string> failedCommands = null)
        {
            this.Database.Rollback(dbTransaction);

            var sqlException = e as SqlException;

            if (sqlException != null
                && sqlException.Number == Resources.Constants.SQLErrorNumberDuplicateKey
                && sqlException.Message.Contains(Resources.Constants.IndexLoginEmail))
            {
                UIService.ShowValidationMessage(MsgResources.UnableToSaveUserDuplicateLoginEmail);
                return SaveDataRowResult.NoItemSaved;
            }

            this.Parent.LogError(e, true);

            string message;

            if (e.Message.Contains(Resources.Constants.MySQLPrivilegeErrorPart1)
                && e.Message.Contains(Resources.Constants.MySQLPrivilegeErrorPart2)
                && this.Database is MySQLConnectionDataSource)
                message = string.Format(MsgResources.MySQLUnableToSaveTheUserInTheDatabase, ApplicationManager.ApplicationName);
            else
                message = MsgResources.UnableToSaveTheUserInTheDatabaseCrLfCrLf;

            if (failedCommands != null)
                failedCommands.Clear();

            UIService.ShowValidationMessage(message + " " + e.Message);

            return SaveDataRowResult.NoItemSaved;
        }

        /// <summary>
        /// A role exists when SQLIsDuplicateSecurity finds a row for its UserSecurity.ID within the
        /// transaction; UpsertRole uses this to decide its return value.
        /// </summary>
        protected virtual bool RoleExists(RoleEntity role, IDbTransaction dbTransaction)
        {
            var sql = Resources.Constants.SQLIsDuplicateSecurity;
            var IDbDataParameter = new IDbDataParameter[] {
                this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(role.UserSecurity.ID))
            };

            sql = string.Format(sql, this.Database.SQLTablePrefix);
            var id = Database.ExecuteScalar<object>(sql, dbTransaction, IDbDataParameter);
            return id != null;
        }
        
        /// <summary>
        /// Writes only the licences column (UserSecurity.Assigned) plus audit fields in its own
        /// transaction. The affected-row count is not checked, so ItemUpdated is returned after
        /// commit even if no row matched the id.
        /// </summary>
        protected virtual SaveDataRowResult SaveUserSerials(UserEntity user)
        {
            var result = SaveDataRowResult.NoItemSaved;

            var dbConnection = this.Database.CreateDbConnection();

            try
            {
                this.Database.OpenConnection(dbConnection);
                var dbTransaction = dbConnection.BeginTransaction();

                try
                {
                    var sql = Resources.Constants.SQLSaveUserSerials;
                    sql = string.Format(sql, this.Database.SQLTablePrefix);

                    var userParam = new IDbDataParameter[] {
                        this.Database.CreateParameter(Resources.Constants.ParameterLicenses, user.UserSecurity.Assigned),
                        this.Database.CreateParameter(Resources.Constants.ParameterModified, DateTime.UtcNow),
                        this.Database.CreateParameter(Resources.Constants.ParameterWindowsUserName, ToDBString(SecurityManager.CurrentWindowsUserName, 0)),
                        this.Database.CreateParameter(Resources.Constants.ParameterLoggedUserName, ToDBString(SecurityManager.CurrentLoggedUserName, 0)),
                        this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(user.UserSecurity.ID))
                    };

                    this.Database.ExecuteNonQuery(sql, dbTransaction, userParam);

                    dbTransaction.Commit();

                    result = SaveDataRowResult.ItemUpdated;
                }
                catch (Exception e)
                {
                    result = this.ProcessUnableToSaveUserInfo(dbTransaction, e);
                }
            }
            finally
            {
                dbConnection?.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Writes only the Repositories column plus audit fields in its own transaction; SaveRole
        /// calls it for the General element. As with SaveUserSerials, ItemUpdated does not depend
        /// on any row having matched.
        /// </summary>
        protected virtual SaveDataRowResult SaveUserRepository(UserEntity user)
        {
            var result = SaveDataRowResult.NoItemSaved;

            var dbConnection = this.Database.CreateDbConnection();

            try
            {
                this.Database.OpenConnection(dbConnection);
                var dbTransaction = dbConnection.BeginTransaction();

                try
                {
                    var sql = Resources.Constants.SQLSaveUserRepositoryInfo;
                    sql = string.Format(sql, this.Database.SQLTablePrefix);

                    var userParam = new IDbDataParameter[] {
                        this.Database.CreateParameter(Resources.Constants.ParameterRepositories, user.UserSecurity.Repositories),
                        this.Database.CreateParameter(Resources.Constants.ParameterModified, DateTime.UtcNow),
                        this.Database.CreateParameter(Resources.Constants.ParameterWindowsUserName, ToDBString(SecurityManager.CurrentWindowsUserName, 0)),
                        this.Database.CreateParameter(Resources.Constants.ParameterLoggedUserName, ToDBString(SecurityManager.CurrentLoggedUserName, 0)),
                        this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(user.UserSecurity.ID))
                    };

                    this.Database.ExecuteNonQuery(sql, dbTransaction, userParam.ToArray());

                    dbTransaction.Commit();

                    result = SaveDataRowResult.ItemUpdated;
                }
                catch (Exception e)
                {
                    result = ProcessUnableToSaveUserInfo(dbTransaction, e);
                }
            }
            finally
            {
                dbConnection?.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Shows nothing for a null or empty list. Otherwise the statements are joined with
        /// newlines, and every line is prefixed with FailedCommandIndent: the first line
        /// explicitly, the rest by replacing each newline with newline plus indent, which also
        /// indents lines inside a multi-line statement. For example, ["A","B"] becomes indent+"A",
        /// newline, indent+"B".
        /// </summary>
        protected void ShowFailedCommandsWarning(List<string> failedCommands)
        {
            if (ArrayUtils.IsNullOrEmpty(failedCommands))
                return;

            var commands = failedCommands.Aggregate((current, next) => current + Environment.NewLine + next);

            commands = Resources.Constants.FailedCommandIndent + commands.Replace(Environment.NewLine, Environment.NewLine + Resources.Constants.FailedCommandIndent);

            var message = MsgResources.SaveSuccessfulButCommandsFailed + ": " + commands + ": " + MsgResources.PleaseMakeSureUserHasRequiredPrivileges;

            UIService.ShowMessage(message);
        }

        /// <summary>
        /// Updates a group inside the caller's transaction and ignores a null group. With account
        /// support it uses the _Old SQL, which sets name, description, audit fields and three-field
        /// metadata XML and passes Id. Otherwise the _NAD SQL receives the new name, the
        /// description and OriginalName, with no Id parameter.
        /// </summary>
        protected void UpdateGroupInfo(GroupInfoEntity groupInfo, IDbTransaction dbTransaction)
        {
            if (groupInfo == null)
                return;

            var sql = string.Empty;

            IDbDataParameter[] IDbDataParameters = null;

            if (IsUserAccountSupported)
            {

                // The metadata XML comes from a copy holding only ID, Name and Description, the
                // same shape AddGroupInfo stores.
                var groupInfoEntity = new GroupInfoEntity()
                {
                    ID = groupInfo.ID,
                    Name = groupInfo.Name,
                    Description = groupInfo.Description
                };

                sql = Resources.Constants.SQLUpdateUserGroupInfo_Old;

                IDbDataParameters = new IDbDataParameter[] {
                    this.Database.CreateParameter(Resources.Constants.ParameterName, groupInfo.Name),
                    this.Database.CreateParameter(Resources.Constants.ParameterDescription, groupInfo.Description), 
                    this.Database.CreateParameter(Resources.Constants.ParameterModified, DateTime.UtcNow), 
                    this.Database.CreateParameter(Resources.Constants.ParameterWindowsUserName, ToDBString(SecurityManager.CurrentWindowsUserName, 0)), 
                    this.Database.CreateParameter(Resources.Constants.ParameterLoggedUserName, ToDBString(SecurityManager.CurrentLoggedUserName, 0)), 
                    this.Database.CreateParameter(Resources.Constants.ParameterMetaData, groupInfoEntity.ToXml()), 
                    this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(groupInfo.ID)), 
                };
            }
            else
            {
                IDbDataParameters = new IDbDataParameter[] {
                    this.Database.CreateParameter(Resources.Constants.ParameterName, groupInfo.Name),
                    this.Database.CreateParameter(Resources.Constants.ParameterDescription, groupInfo.Description),
                    this.Database.CreateParameter(Resources.Constants.ParameterOriginalName, groupInfo.OriginalName), 
                };

                sql = Resources.Constants.SQLUpdateUserGroupInfo_NAD;
            }

            this.Database.ExecuteNonQuery(string.Format(sql, this.Database.SQLTablePrefix), dbTransaction, IDbDataParameters);
        }
        
        protected virtual void UpdateUserProfile(UserEntity user, IDbTransaction dbTransaction) 
        {
            var sql = Resources.Constants.SQLUpdateUserProfile;

            var sqlUpdatSet = new List<IDbDataParameter>() {    
                this.Database.CreateParameter(Resources.Constants.ParameterFirstName, ToDBString(user.UserProfile.FirstName, Resources.Constants.MaxLengthLongText)),
                this.Database.CreateParameter(Resources.Constants.ParameterLastName, ToDBString(user.UserProfile.LastName, Resources.Constants.MaxLengthLongText)),
                this.Database.CreateParameter(Resources.Constants.ParameterCompanyName, ToDBString(user.UserProfile.CompanyName, Resources.Constants.MaxLengthLongText)),
                this.Database.CreateParameter(Resources.Constants.ParameterPhone, ToDBString(user.UserProfile.Phone, Resources.Constants.MaxLengthShortText)),
                this.Database.CreateParameter(Resources.Constants.ParameterFax, ToDBString(user.UserProfile.Fax, Resources.Constants.MaxLengthShortText)),
                this.Database.CreateParameter(Resources.Constants.ParameterState, ToDBString(user.UserProfile.State, Resources.Constants.MaxLengthShortText)),
                this.Database.CreateParameter(Resources.Constants.ParameterAddress, ToDBString(user.UserProfile.Address, Resources.Constants.MaxLengthLongText)),
                this.Database.CreateParameter(Resources.Constants.ParameterCountryCode, ToDBString(user.UserProfile.CountryCode, 5)),
                this.Database.CreateParameter(Resources.Constants.ParameterCountryName, ToDBString(user.UserProfile.CountryName, Resources.Constants.MaxLengthLongText)),
                this.Database.CreateParameter(Resources.Constants.ParameterGravatarEmail, ToDBString(user.UserProfile.GravatarEmail, Resources.Constants.MaxLengthLongText)),
                this.Database.CreateParameter(Resources.Constants.ParameterCulture, ToDBString(user.UserProfile.Culture, 15)),
            };

            var set = string.Empty;

            if (IsUserProfilePhoneNumbersSupported)
            {
                set += ",Workphone = @Workphone,CellPhone = @CellPhone";
                sqlUpdatSet.Add(this.Database.CreateParameter(Resources.Constants.ParameterWorkphone, ToDBString(user.UserProfile.Workphone, Resources.Constants.MaxLengthShortText)));
                sqlUpdatSet.Add(this.Database.CreateParameter(Resources.Constants.ParameterCellPhone, ToDBString(user.UserProfile.CellPhone, Resources.Constants.MaxLengthShortText)));
            }

            if (IsUserProfileJobTitleSupported)
            {
                set += ",Department = @Department,JobTitle = @JobTitle";
                sqlUpdatSet.Add(this.Database.CreateParameter(Resources.Constants.ParameterJobTitle, ToDBString(user.UserProfile.JobTitle, Resources.Constants.MaxLengthJobTitle))); 
                sqlUpdatSet.Add(this.Database.CreateParameter(Resources.Constants.ParameterDepartment, ToDBString(user.UserProfile.Department, Resources.Constants.MaxLengthJobTitle)));
            }

            // The Id parameter is added after the optional ones; it is matched by name, not by
            // position in this list.
            sqlUpdatSet.Add(this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(user.UserProfile.ID)));

            sql = string.Format(sql, this.Database.SQLTablePrefix, set);
            this.Database.ExecuteNonQuery(sql, dbTransaction, sqlUpdatSet.ToArray());
        }
        
        /// <summary>
        /// Updates the security row by UserSecurity.ID inside the caller's transaction. Base
        /// permission, access and audit columns are always set. Roles also rewrite their Name.
        /// Users may rewrite ServerUserType and login email. All kinds may then add repositories,
        /// licences and licence type, each appending a SET fragment and a parameter when its
        /// feature is supported.
        /// </summary>
        protected virtual void UpdateUserSecurity(UserEntity user, IDbTransaction dbTransaction) 
        {
            string query = Resources.Constants.SQLUpdateUserSecurity;

            var sqlUpdateSet = new List<IDbDataParameter>() {    
                this.Database.CreateParameter(Resources.Constants.ParameterIsAdmin, user.UserSecurity.IsAdministrator),
                this.Database.CreateParameter(Resources.Constants.ParameterCanAdd, user.UserSecurity.CanAdd),
                this.Database.CreateParameter(Resources.Constants.ParameterCanDelete, user.UserSecurity.CanDelete),
                this.Database.CreateParameter(Resources.Constants.ParameterCanEdit, user.UserSecurity.CanEdit),
                this.Database.CreateParameter(Resources.Constants.ParameterIsEnabled, user.UserSecurity.IsEnabled),
                this.Database.CreateParameter(Resources.Constants.ParameterDataCustomSecurity, user.UserSecurity.GetProtectCustomSecurity()),
                this.Database.CreateParameter(Resources.Constants.ParameterModified, DateTime.UtcNow),
                this.Database.CreateParameter(Resources.Constants.ParameterWindowsUserName, ToDBString(SecurityManager.CurrentWindowsUserName, 0)),
                this.Database.CreateParameter(Resources.Constants.ParameterLoggedUserName, ToDBString(SecurityManager.CurrentLoggedUserName, 0)),
                this.Database.CreateParameter(Resources.Constants.ParameterHasAccessRDM, user.UserSecurity.HasAccessRDM),
                this.Database.CreateParameter(Resources.Constants.ParameterHasAccessPVM, user.UserSecurity.HasAccessPVM),
                this.Database.CreateParameter(Resources.Constants.ParameterHasAccessWeb, user.UserSecurity.HasAccessWeb),
                this.Database.CreateParameter(Resources.Constants.ParameterHasAccessWebLogin, user.UserSecurity.HasAccessWebLogin),
                this.Database.CreateParameter(Resources.Constants.ParameterHasAccessLauncher, user.UserSecurity.HasAccessLauncher),
                this.Database.CreateParameter(Resources.Constants.ParameterUPN, user.UserSecurity.UPN),
            };

            var set = string.Empty;

            if (user.UserSecurity.UserType == UserTypeRole)
            {
                set += Resources.Constants.SQLUpdateRoleName;
                sqlUpdateSet.Add(this.Database.CreateParameter(Resources.Constants.ParameterName, user.UserSecurity.Name));
            }
            else
            {
                if (this.IsAuthenticationTypeSupported)
                {
                    // ServerUserType is written only when the parent's Security object lists the
                    // user's current type. With an empty or null list the stored type is left
                    // unchanged.
                    var serverUserTypes = this.Database.Security.SupportedServerUserTypes();

                    if (!ArrayUtils.IsNullOrEmpty(serverUserTypes))
                    {
                        if (serverUserTypes.Contains(user.UserSecurity.ServerUserType))
                        {
                            set += Resources.Constants.SQLUpdateUserProfileAuthenticationType;
                            sqlUpdateSet.Add(this.Database.CreateParameter(Resources.Constants.ParameterServerUserType, user.UserSecurity.ServerUserType));
                        }
                    }
                }

                if (this.IsLoginEmailSupported)
                {
                    set += Resources.Constants.SQLUpdateLoginEmail;

                    object loginEmail;

                    // A login email that is null, empty or only whitespace is stored as
                    // DBNull.Value; any other value is stored as given, without trimming.
                    if (StringUtils.IsNullOrEmptyTrim(user.UserSecurity.LoginEmail) == false)
                        loginEmail = user.UserSecurity.LoginEmail;
                    else
                        loginEmail = DBNull.Value;

                    sqlUpdateSet.Add(this.Database.CreateParameter(Resources.Constants.ParameterLoginEmail, loginEmail));
                }
            }

            if (this.IsRepositorySupported)
            {
                set += Resources.Constants.SQLUpdateRepositories;
                sqlUpdateSet.Add(this.Database.CreateParameter(Resources.Constants.ParameterRepositories, user.UserSecurity.Repositories));
            }

            if (this.IsLicensesSupported)
            {
                set += Resources.Constants.SQLUpdateLicenses;
                sqlUpdateSet.Add(this.Database.CreateParameter(Resources.Constants.ParameterLicenses, user.UserSecurity.Assigned));
            }

            if (this.IsUserLicenceTypeModeSupported)
            {
                set += Resources.Constants.SQLUpdateUserLicenceType;
                sqlUpdateSet.Add(this.Database.CreateParameter(Resources.Constants.ParameterLicenceType, user.UserSecurity.UserLicenceType));
            }

            query = string.Format(query, this.Database.SQLTablePrefix, set);
            sqlUpdateSet.Add(this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(user.UserSecurity.ID)));
            
            this.Database.ExecuteNonQuery(query, dbTransaction, sqlUpdateSet.ToArray());
        }

        /// <summary>
        /// Returns true when a new account row was inserted and false when an existing one was
        /// updated. UpsertRepository and UpsertRole use the opposite meaning.
        /// </summary>
        protected virtual bool UpsertUserAccount(UserEntity user, IDbTransaction dbTransaction)  
        {
            bool exAccount = this.UserAccountExists(user, dbTransaction);

            if (!exAccount)
            {
                this.InsertUserAccount(user, dbTransaction);
                return true;
            }

            this.UpdateUserAccount(user, dbTransaction);

            return false;
        }

        /// <summary>
        /// Chooses insert or update for the profile row by UserProfile.ID inside the caller's
        /// transaction.
        /// </summary>
        protected virtual void UpsertUserProfile(UserEntity user, IDbTransaction dbTransaction)
        {
            if (this.UserProfileExists(user, dbTransaction) == false)
                this.InsertUserProfile(user, dbTransaction);
            else
                this.UpdateUserProfile(user, dbTransaction);
        }

        /// <summary>
        /// Chooses insert or update for the security row by UserSecurity.ID, the same decision
        /// UpsertRole makes for roles through RoleExists.
        /// </summary>
        protected virtual void UpsertUserSecurity(UserEntity user, IDbTransaction dbTransaction) 
        {
            if (UserSecurityExists(user, dbTransaction) == false)
                InsertUserSecurity(user, dbTransaction);
            else
                UpdateUserSecurity(user, dbTransaction);
        }

        /// <summary>
        /// An account exists when SQLCheckIfUserAccountExists, keyed by UserAccount.ID, returns a
        /// non-null value within the transaction.
        /// </summary>
        protected virtual bool UserAccountExists(UserEntity user, IDbTransaction dbTransaction) 
        {
            var sql = Resources.Constants.SQLCheckIfUserAccountExists;
            sql = string.Format(sql, Database.SQLTablePrefix);

            var IDbDataParameter = new IDbDataParameter[] {
                this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(user.UserAccount.ID))
            };

            var id = Database.ExecuteScalar<object>(sql, dbTransaction, IDbDataParameter);
            return id != null;
        }
        
        /// <summary>
        /// A profile exists when SQLCheckIfUserProfileExists, keyed by UserProfile.ID, returns a
        /// non-null value within the transaction.
        /// </summary>
        protected virtual bool UserProfileExists(UserEntity user, IDbTransaction dbTransaction)  
        {
            var sql = Resources.Constants.SQLCheckIfUserProfileExists;
            sql = string.Format(sql, Database.SQLTablePrefix);

            var IDbDataParameter = new IDbDataParameter[] {
                this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(user.UserProfile.ID))
            };

            var id = Database.ExecuteScalar<object>(sql, dbTransaction, IDbDataParameter);
            return id != null;
        }
        
        /// <summary>
        /// A security row exists when SQLCheckIfUserSecurityExists, keyed by UserSecurity.ID,
        /// returns a non-null value within the transaction.
        /// </summary>
        protected virtual bool UserSecurityExists(UserEntity user, IDbTransaction dbTransaction) 
        {
            var sql = Resources.Constants.SQLCheckIfUserSecurityExists;
            sql = string.Format(sql, Database.SQLTablePrefix);

            var IDbDataParameter = new IDbDataParameter[] {
                this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(user.UserSecurity.ID))
            };

            var id = Database.ExecuteScalar<object>(sql, dbTransaction, IDbDataParameter);
            return id != null;
        }

        /// <summary>
        /// Inserts a repository row inside the caller's transaction. A null or empty image is sent
        /// as DBNull typed Binary, and missing settings as DBNull typed Xml, so the provider gets a
        /// typed null. Created and Modified both receive the current UTC time.
        /// </summary>
        private void AddRepository(RepositoryEntity repository, IDbTransaction dbTransaction)
        {
            var sql = Resources.Constants.SQLAddRepository;

            var sqlList = new List<IDbDataParameter>() {    
                this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(repository.ID)),
                this.Database.CreateParameter(Resources.Constants.ParameterName, repository.Name),
                this.Database.CreateParameter(Resources.Constants.ParameterDescription, repository.Description),
                this.Database.CreateParameter
                (
                    Resources.Constants.ParameterImage, System.Data.DbType.Binary,
                    ArrayUtils.IsNullOrEmpty(repository.ImageBytes) ? (object)DBNull.Value : repository.ImageBytes
                ),
                this.Database.CreateParameter(Resources.Constants.ParameterImageName, ToDBString(repository.ImageName, 0)),
                this.Database.CreateParameter(Resources.Constants.ParameterIsAllowedOffline, repository.IsAllowedOffline),
                this.Database.CreateParameter
                (
                    Resources.Constants.ParameterDataRepositorySettings, System.Data.DbType.Xml, repository.RepositorySettings == null ?
                    (object)DBNull.Value : repository.RepositorySettings.ToXML()
                ),
                this.Database.CreateParameter(Resources.Constants.ParameterCreated, DateTime.UtcNow),
                this.Database.CreateParameter(Resources.Constants.ParameterModified, DateTime.UtcNow),
                this.Database.CreateParameter(Resources.Constants.ParameterModifiedLoggedUserName, ToDBString(SecurityManager.CurrentLoggedUserName, 0)),
                this.Database.CreateParameter(Resources.Constants.ParameterLoggedUserName, ToDBString(SecurityManager.CurrentWindowsUserName, 0))
            };

            this.Database.ExecuteNonQuery(string.Format(sql, this.Database.SQLTablePrefix), dbTransaction, sqlList.ToArray());
        }

        /// <summary>
        /// Ignores a null repository. Otherwise it rewrites name, description, image, offline flag,
        /// settings XML and audit fields on the row whose Id matches, using the same DBNull
        /// handling as AddRepository.
        /// </summary>
        private void UpdateRepository(RepositoryEntity repository, IDbTransaction dbTransaction)
        {
            if (repository == null)
                return;

            var sql = Resources.Constants.SQLUpdateRepository;

            var sqlList = new List<IDbDataParameter>() {    
                this.Database.CreateParameter(Resources.Constants.ParameterName, repository.Name),
                this.Database.CreateParameter(Resources.Constants.ParameterDescription, repository.Description), 
                this.Database.CreateParameter
                (
                    Resources.Constants.ParameterImage, System.Data.DbType.Binary,
                    ArrayUtils.IsNullOrEmpty(repository.ImageBytes) ? (object)DBNull.Value : repository.ImageBytes
                ),
                this.Database.CreateParameter(Resources.Constants.ParameterImageName, ToDBString(repository.ImageName, 0)),
                this.Database.CreateParameter(Resources.Constants.ParameterIsAllowedOffline, repository.IsAllowedOffline),
                this.Database.CreateParameter
                (
                    Resources.Constants.ParameterDataRepositorySettings, System.Data.DbType.Xml, repository.RepositorySettings == null ?
                    (object)DBNull.Value : repository.RepositorySettings.ToXML()
                ),
                this.Database.CreateParameter(Resources.Constants.ParameterModified, DateTime.UtcNow),
                this.Database.CreateParameter(Resources.Constants.ParameterWindowsUserName, ToDBString(SecurityManager.CurrentWindowsUserName, 0)),
                this.Database.CreateParameter(Resources.Constants.ParameterLoggedUserName, ToDBString(SecurityManager.CurrentLoggedUserName, 0)),
                this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(repository.ID)),
            };

            this.Database.ExecuteNonQuery(string.Format(sql, this.Database.SQLTablePrefix), dbTransaction, sqlList.ToArray());
        }

        /// <summary>
        /// Writes the content together with a fresh cache ID in one transaction keyed by
        /// SecurityManager.UserInfoID. Errors are rolled back with the exception-swallowing static
        /// Rollback, logged and shown, but not thrown, so SavePersonalConnections cannot tell that
        /// the save failed.
        /// </summary>
        private void SavePrivateConnections(String content)
        {
            var dbConnection = this.Database.CreateDbConnection();
            IDbDataParameter[] args = null;

            try
            {
                this.Database.OpenConnection(dbConnection);
                var dbTransaction = dbConnection.BeginTransaction();
                try
                {
                    var sql = Resources.Constants.SQLSavePrivateConnections;

                    args = new[]
                    {
                        this.Database.CreateParameter(Resources.Constants.ParameterPrivateConnections, content),
                        this.Database.CreateParameter(Resources.Constants.ParameterPrivateConnectionCacheId, Database.GetGuidValue(Guid.NewGuid())),
                        this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(SecurityManager.UserInfoID))
                    };

                    this.Database.ExecuteNonQuery(string.Format(sql, Database.SQLTablePrefix), dbTransaction, args);

                    dbTransaction.Commit();
                }
                catch (Exception ex)
                {
                    Rollback(dbTransaction);

                    Parent.LogError(ex, false);
                    UIService.ShowValidationMessage(MsgResources.UnableToSavePersonalConnectionsCrLfCrLf + ex.Message);
                }
            }
            finally
            {
                dbConnection?.Dispose();
            }
        }

        /// <summary>
        /// Returns false for a null repository; otherwise whether SQLGetRepository finds its ID
        /// within the transaction.
        /// </summary>
        private bool RepositoryExists(RepositoryEntity repository, IDbTransaction dbTransaction)
        {
            if (repository == null)
                return false;

            var sql = Resources.Constants.SQLGetRepository;

            var IDbDataParameter = new IDbDataParameter[] {
                this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(repository.ID))
            };

            var id = Database.ExecuteScalar<object>(string.Format(sql, this.Database.SQLTablePrefix), dbTransaction, IDbDataParameter);
            return id != null;
        }

        /// <summary>
        /// Returns false for a null repository. Otherwise SQLIsDuplicateRepository receives both
        /// the ID and the Name, and any non-null scalar means SaveRepository must stop.
        /// </summary>
        private bool RepositoryIsDuplicate(RepositoryEntity repository, IDbTransaction dbTransaction)
        {
            if (repository == null)
                return false;

            var sql = Resources.Constants.SQLIsDuplicateRepository;

            var IDbDataParameter = new IDbDataParameter[] {
                this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(repository.ID)),
                this.Database.CreateParameter(Resources.Constants.ParameterName, repository.Name)
            };

            var id = Database.ExecuteScalar<object>(string.Format(sql, this.Database.SQLTablePrefix), dbTransaction, IDbDataParameter);
            return id != null;
        }

        /// <summary>
        /// Protects the current user's settings value through
        /// UserSecurityEntity.ProtectUserInformation and writes it in one transaction. The cache is
        /// reset only after commit, so the next GetUser reloads the saved settings, while a failure
        /// keeps the old cached user. Errors roll back through the static Rollback, are logged and
        /// are shown, not thrown.
        /// </summary>
        private void SaveUserSettingsInternal()
        {
            var sql = Resources.Constants.SQLSaveUserInfo;

            var dbConnection = this.Database.CreateDbConnection();

            try
            {
                this.Database.OpenConnection(dbConnection);
                var dbTransaction = dbConnection.BeginTransaction();

                try
                {
                    var b = UserSecurityEntity.ProtectUserInformation(SecurityManager.UserInfoID ?? Guid.Empty, SecurityManager.CustomSecurity.UserSettingsValue);

                    sql = string.Format(sql, this.Database.SQLTablePrefix);

                    var arrayList = new IDbDataParameter[] {
                        this.Database.CreateParameter(Resources.Constants.ParameterDataUser, b),
                        this.Database.CreateParameter(Resources.Constants.ParameterId, Database.GetGuidValue(SecurityManager.UserInfoID))
                    };

                    this.Database.ExecuteNonQuery(sql, dbTransaction, arrayList);
                    dbTransaction.Commit();
                    
                    ResetUserCache();
                }
                catch (Exception e)
                {
                    Rollback(dbTransaction);
                    
                    Parent.LogError(e, false);
                    UIService.ShowValidationMessage(MsgResources.UnableToSaveUser + ": " + e.Message);
                }
            }
            finally
            {
                dbConnection?.Dispose();
            }
        }

        /// <summary>
        /// Updates and returns true when the repository row exists, or inserts and returns false;
        /// SaveRepository adds the root node only on false.
        /// </summary>
        private bool UpsertRepository(RepositoryEntity repository, IDbTransaction dbTransaction)
        {
            var repositoryExists = RepositoryExists(repository, dbTransaction);

            if (repositoryExists)
            {
                this.UpdateRepository(repository, dbTransaction);
                return true;
            }

            this.AddRepository(repository, dbTransaction);

            return false;
        }

        /// <summary>
        /// Upserts the account row, then the security row. The return value reflects only the
        /// security row: true when it already existed. For example, an existing account with no
        /// security row gets InsertUserSecurity and returns false, so SaveRole reports
        /// ItemInserted.
        /// </summary>
        private bool UpsertRole(RoleEntity role, IDbTransaction dbTransaction)
        {
            if (this.UserAccountExists(role, dbTransaction))
                this.UpdateUserAccount(role, dbTransaction);
            else
                this.InsertUserAccount(role, dbTransaction);

            if (this.RoleExists(role, dbTransaction))
            {
                this.UpdateUserSecurity(role, dbTransaction);
                return true;
            }

            this.InsertUserSecurity(role, dbTransaction);

            return false;
        }
        
    }
}
