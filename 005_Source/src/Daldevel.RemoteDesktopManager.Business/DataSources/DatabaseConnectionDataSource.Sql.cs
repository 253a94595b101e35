using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The SQL pieces of <see cref="DatabaseConnectionDataSource"/> that its other pieces and its sub data sources ask
    /// for, and the helpers they call under names other than those the pieces hold them under (the name they call hands on).
    /// Each database overrides the dialect parts it writes differently.
    /// </summary>
    public abstract partial class DatabaseConnectionDataSource : BaseConnectionDataSource, IDatabaseUpdater
    {
        private static readonly Regex NamedParameterPattern = new Regex(@"\$\{(\w+)\}", RegexOptions.Compiled);

        /// <summary>
        /// The address the host name of the server resolved to (resolved once).
        /// </summary>
        private string resolvedHostIP;

        /// <summary>
        /// Whether the server keeps its data encrypted (read once).
        /// </summary>
        private bool? isServerEncrypted;

        #region Dialect

        /// <summary>
        /// The current date and time on the server.
        /// </summary>
        internal virtual string CurrentTimestampSql => "CURRENT_TIMESTAMP";

        /// <summary>
        /// The column of the data source settings that holds the ID of the data source.
        /// </summary>
        internal virtual string DataSourceIDColumn => "DataSourceID";

        /// <summary>
        /// The condition that keeps the rows of the current repository (the global repository and, for the default
        /// repository, the rows of no repository included).
        /// </summary>
        internal virtual string RepositoryFilterCondition => string.IsNullOrEmpty(SQLRepositoryFilter)
            ? "(RepositoryID = @REPOSITORYID OR RepositoryID = @GLOBALREPOSITORYID OR (RepositoryID IS NULL AND @REPOSITORYID = @DEFAULTREPOSITORYID))"
            : SQLRepositoryFilter;

        /// <summary>
        /// What goes before the columns of a SELECT that returns at most <paramref name="count"/> rows (none by default).
        /// </summary>
        internal virtual string GetTopClause(int count = 1)
        {
            return string.Empty;
        }

        /// <summary>
        /// What ends a SELECT that returns at most <paramref name="count"/> rows, when the database does not limit them up front.
        /// </summary>
        internal virtual string GetLimitClause(int count = 1)
        {
            if (count < 1)
            {
                count = 1;
            }

            return string.IsNullOrEmpty(GetTopClause(count)) ? "LIMIT " + count : string.Empty;
        }

        internal virtual string GetConnectionStringWithAppendDatabaseParameters(string connectionString, string database = null, int? connectionTimeout = null)
        {
            if (string.IsNullOrEmpty(connectionString) || (database == null && connectionTimeout == null))
            {
                return connectionString;
            }

            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            if (!string.IsNullOrEmpty(database))
            {
                builder["Database"] = database;
            }

            if (connectionTimeout != null)
            {
                builder["Connection Timeout"] = connectionTimeout.Value;
            }

            return builder.ConnectionString;
        }

        internal virtual string GetDatabaseVersionFormatString(int count = 1)
        {
            return "UPPER(colm_name) = 'DATABASEVERSION'";
        }

        internal virtual string AggregateGroup(int group = 1)
        {
            return string.Format("group_concat({0})", group < 1 ? 1 : group);
        }

        internal virtual string SqlDatabaseIndexRenameQueryFormat => "ALTER INDEX {1} RENAME TO {2}";

        internal virtual string SqlTableNameFormatSystemObject => "SELECT table_catalog AS db_name, table_name FROM information_schema.tables";

        internal virtual string SqlTablePrimaryKeyColumnNameFormatSystemObject =>
            "SELECT k.table_catalog AS db_name, k.table_name, k.column_name FROM information_schema.key_column_usage k"
            + " INNER JOIN information_schema.table_constraints c ON c.constraint_name = k.constraint_name AND c.table_name = k.table_name"
            + " WHERE c.constraint_type = 'PRIMARY KEY'";

        internal virtual string SqlTablePrimaryKeyExistsFormat =>
            "SELECT '1' AS is_exists FROM information_schema.table_constraints WHERE constraint_type = 'PRIMARY KEY'"
            + " AND (table_catalog = '{0}' OR table_schema = '{0}') AND table_name = '{1}'";

        internal virtual string SQLParameterChar => GetParameterReferencePrefix();

        /// <summary>
        /// The column that holds the content of an attachment.
        /// </summary>
        internal virtual string SQLDataStreamID => "xData";

        internal virtual string SQLSchema => string.Empty;

        internal virtual string SQLIdentifier => "ID";

        /// <summary>
        /// The statement that changes rows in place (the history is blanked with it).
        /// </summary>
        internal virtual string DeleteKeyWord => "UPDATE";

        /// <summary>
        /// The condition that keeps the log rows of the current repository (the rows of the default repository have none).
        /// </summary>
        internal virtual string UseRepositoryFragment =>
            string.Format("COALESCE(L.RepositoryID, '{1}') = '{0}'", string.IsNullOrEmpty(RepositoryID) ? ConnectionDefinitionManager.DefaultRepositoryID.ToString() : RepositoryID, ConnectionDefinitionManager.DefaultRepositoryID);

        protected virtual string LikeEscapeCharacter => "!";

        internal DatabaseType DatabaseType
        {
            get
            {
                if (this is MySQLConnectionDataSource)
                {
                    return DatabaseType.MYSQL;
                }

                if (this is SQLServerConnectionDataSource)
                {
                    return DatabaseType.SQLSERVER;
                }

                return DatabaseType.SQLITE;
            }
        }

        protected string EncryptedDataSourceUserName => DBLoginUserName;

        protected string EncryptedDataSourcePassword => SafeDBLoginPassword;

        /// <summary>
        /// The key the database login password is kept with, one for each kind of database.
        /// </summary>
        protected virtual string GetPasswordEncryptionKey()
        {
            return "RDM" + GetType().Name;
        }

        private string ReplaceConnectionTimeoutField(string connectionString, string database, int? connectionTimeout)
        {
            return GetConnectionStringWithAppendDatabaseParameters(connectionString, database, connectionTimeout);
        }

        #endregion

        #region Executing

        /// <summary>
        /// Runs a statement without parameters on an open connection.
        /// </summary>
        public int ExecuteNonQuery(string sql, IDbConnection dbConnection)
        {
            return ExecuteNonQuery(sql, dbConnection, null);
        }

        /// <summary>
        /// Runs a query without parameters on an open connection and returns its first value as a number.
        /// </summary>
        public int ExecuteScalar(string sql, IDbConnection dbConnection)
        {
            return ExecuteScalar(sql, dbConnection, null);
        }

        /// <summary>
        /// The first column of the rows a query without parameters returns.
        /// </summary>
        public string[] GetDataStrings(string sql)
        {
            return GetDataStrings(sql, null);
        }

        #endregion

        #region Reading entries

        /// <summary>
        /// The command that reads the entries: their data (and counts), the cached entries and the cache version when
        /// the data source caches them, then the current repository, in that order (as <see cref="ReadDataSource"/> reads them).
        /// </summary>
        private IDbCommand CreateDbCommandGetConnections(IDbConnection dbConnection, bool allEntries)
        {
            string columns = "c.ID, c.Data AS Value";
            if (SupportAttachmentCount)
            {
                columns += ", (SELECT COUNT(*) FROM {0}ATTACHMENT a WHERE a.xConnectionID = c.ID AND a.xIsPrivate = 0) AS AttachmentCount"
                    + ", (SELECT COUNT(*) FROM {0}ATTACHMENT a WHERE a.xConnectionID = c.ID AND a.xIsPrivate = 1) AS AttachmentPrivateCount";
            }

            if (SupportTodoOpenCount)
            {
                columns += ", (SELECT COUNT(*) FROM {0}Todo t WHERE t.ConnectionID = c.ID AND t.Status = 0) AS TodoOpenCount";
            }

            if (IsAdvancedDataSource)
            {
                columns += ", c.SecurityGroupID AS Connection_OverrideFolderRepositorySecurity";
            }

            if (SupportHandbookCount)
            {
                columns += ", (SELECT COUNT(*) FROM {0}_handbookpage h WHERE h.ConnectionID = c.ID) AS HandbookCount";
            }

            string sql = "SELECT " + columns + " FROM {0}" + TableConnection + " c WHERE 1 = 1 {{filter}};";
            if (CachingEnabled)
            {
                sql += " SELECT c.SecurityGroupID AS Connection_OverrideFolderRepositorySecurity, c.ID, c.ConnectionType, c.[Group], c.RepositoryID AS SecurityAttribute"
                    + " FROM {0}" + TableConnection + " c WHERE 1 = 1 {{filter}};";
                sql += " SELECT MAX(VersionNumber) FROM {0}DatabaseVersion;";
            }

            if (Security != null && Security.IsRepositorySupported)
            {
                sql += " SELECT * FROM {0}ConnectionRepository WHERE ID = @CURRENTREPOSITORYID;";
            }

            IDbCommand dbCommand = CreateDbCommand(string.Format(sql, SQLTablePrefix), dbConnection);
            string filterPrefix = "AND";
            InjectRepositorySql(dbCommand, ref filterPrefix, allEntries);
            dbCommand.CommandText = dbCommand.CommandText.Replace("{filter}", string.Empty);

            if (Security != null && Security.IsRepositorySupported)
            {
                AddParameter(dbCommand, "@CURRENTREPOSITORYID", GetGuidValue(RepositoryID, ConnectionDefinitionManager.DefaultRepositoryID));
            }

            PrepareDbCommand(dbCommand);
            return dbCommand;
        }

        private List<DatabaseConnectionInformation> ListConnections(IDbCommand dbCommand, out List<Connection> connections, out byte[] cacheVersion, out int cachedCount, out RepositoryEntity repository)
        {
            return ReadDataSource(dbCommand, out connections, out cacheVersion, out cachedCount, out repository);
        }

        private void ReadConnectionRootAndInsert(IDataReader dataReader, List<DatabaseConnectionInformation> connectionInformations)
        {
            ReadDatabaseConnectionInformation(dataReader, connectionInformations);
        }

        private void ParseConnection(int cachedCount, List<Connection> connections)
        {
            SaveConnectionCache(cachedCount, connections);
        }

        private void UpdateConnectionInformations(List<DatabaseConnectionInformation> connectionInformations, List<Connection> connections)
        {
            ConvertConnectionInformations(connectionInformations, connections);
        }

        private void TryCreateFavoriteEntriesWithForcedGuid(List<DatabaseConnectionInformation> connectionInformations, List<Connection> connections)
        {
            ConvertConnectionInformations(connectionInformations, connections);
        }

        private static void ExtractLog(DatabaseConnectionInformation connectionInformation)
        {
            ReplaceDebugCredentialValue(connectionInformation);
        }

        /// <summary>
        /// An entry is kept when the user may see the folder security it is under.
        /// </summary>
        private bool IsConnectionAllowed(DatabaseConnectionInformation connectionInformation)
        {
            if (connectionInformation == null || connectionInformation.Connection == null)
            {
                return false;
            }

            if (connectionInformation.SecurityGroup == null || SecurityManager.IsAdministrator)
            {
                return true;
            }

            Guid[] userGroupInfos = SecurityManager.UserInfoID != null
                ? SecurityManager.GetUserGroupInfos(SecurityManager.UserInfoID.Value, true)
                : new Guid[0];

            return SecurityManager.HasAccess(connectionInformation.SecurityGroup.ToString(), userGroupInfos);
        }

        private void NotifyNoRepositoryAccess(RepositoryEntity accessibleRepository)
        {
            string message = string.Format(MsgResources.UserXHasNotBeenGrantedAccessRightsToRepositoryYPleaseContactYourSystemAdministrator,
                SecurityManager.CurrentLoggedUserName, Repository != null ? Repository.Name : RepositoryID);
            UIService.ShowErrorMessage(message, false);

            RepositoryManager.ChangeRepository(accessibleRepository.ID);
        }

        private Connection[] GetFilteredConnectionSearchListForMultiVaultDialog(Guid[] vaultIds, MultiVaultSearchItemParameters searchParameters)
        {
            return MultiVaultDatabaseSearch(vaultIds, searchParameters);
        }

        /// <summary>
        /// The private vault of a user is the vault named after the user.
        /// </summary>
        private Connection[] GetPersonalVaultConnectionListForMultiVaultDialog(MultiVaultSearchItemParameters searchParameters)
        {
            if (SecurityManager.UserInfoID == null)
            {
                return new Connection[0];
            }

            return MultiVaultDatabaseSearch(new[] { SecurityManager.UserInfoID.Value }, searchParameters);
        }

        #endregion

        #region Commands in the ${name} form

        /// <summary>
        /// Turns the <c>${name}</c> marks of a command into the table prefix (<c>${tp}</c>), the columns of a single
        /// entry (<c>${SingleSelect}</c>) and parameter references.
        /// </summary>
        private void InjectCommonSql(IDbCommand dbCommand)
        {
            string sql = dbCommand.CommandText
                .Replace("${tp}", SQLTablePrefix)
                .Replace("${SingleSelect}", "cn.*");

            dbCommand.CommandText = NamedParameterPattern.Replace(sql, match =>
                IsVaultMark(match.Groups[1].Value) ? match.Value : GetParameterReferencePrefix() + match.Groups[1].Value);
        }

        private static bool IsVaultMark(string name)
        {
            return name.IndexOf("Vault", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private void InjectGuidSqlParameter(IDbCommand dbCommand, ref string vaultClause, Guid connectionId)
        {
            AddParameter(dbCommand, GetParameterReferencePrefix() + "ConnectionID", GetGuidValue(connectionId, null));
            dbCommand.CommandText = dbCommand.CommandText.Replace(vaultClause, string.Empty);
            vaultClause = string.Empty;
        }

        /// <summary>
        /// Restricts a single-entry command to the vaults the user is a member of, unless the vault is asked for.
        /// </summary>
        private void InjectVaultMemberSql(IDbCommand dbCommand, ref string vaultClause, bool retrieveVaultRepository)
        {
            string clause = retrieveVaultRepository || !IsAdvancedDataSource
                ? string.Empty
                : " AND (cn.RepositoryID = " + GetParameterReferencePrefix() + "REPOSITORYID OR cn.RepositoryID = " + GetParameterReferencePrefix() + "GLOBALREPOSITORYID)";

            dbCommand.CommandText = dbCommand.CommandText.Replace(vaultClause, clause);
            vaultClause = clause;

            if (clause.Length > 0)
            {
                AddParameter(dbCommand, GetParameterReferencePrefix() + "REPOSITORYID", GetGuidValue(RepositoryID, ConnectionDefinitionManager.DefaultRepositoryID));
                AddParameter(dbCommand, GetParameterReferencePrefix() + "GLOBALREPOSITORYID", GetGuidValue(RepositoryManager.GlobalRepositoryID, null));
            }
        }

        private void InjectVaultClauseSql(IDbCommand dbCommand, bool retrieveVaultRepository)
        {
            FixTableSecurityFilter(dbCommand, retrieveVaultRepository);
            dbCommand.CommandText = NamedParameterPattern.Replace(dbCommand.CommandText, match =>
                IsVaultMark(match.Groups[1].Value) ? string.Empty : match.Value);
        }

        #endregion

        #region Saving

        /// <summary>
        /// A new folder at the root of a vault may not take the name of another one.
        /// </summary>
        private void DetectDuplicateRoots(Connection connection, IDbTransaction transaction, string repositoryId, bool isNew)
        {
            if (!string.IsNullOrEmpty(connection.Group) && connection.Group.Contains(@"\"))
            {
                return;
            }

            var parameters = new[]
            {
                CreateParameter("@Name", connection.Name),
                CreateParameter("@ConnectionType", (int)ConnectionType.Group),
                CreateParameter("@RepositoryID", GetGuidValue(repositoryId, ConnectionDefinitionManager.DefaultRepositoryID)),
                CreateParameter("@ID", GetGuidValue(connection.ID, null))
            };

            int count = ExecuteScalar(string.Format(
                "SELECT COUNT(*) FROM {0}{1} WHERE Name = @Name AND ConnectionType = @ConnectionType AND RepositoryID = @RepositoryID AND ID <> @ID",
                SQLTablePrefix, TableConnection), transaction, parameters);

            if (count > 0)
            {
                throw new DuplicateNameException(string.Format("{0} {1}", connection.Name, isNew ? "(new)" : string.Empty).Trim());
            }
        }

        private void InsertOverrideMacro(Connection connection, IDbTransaction transaction, Guid? repositoryID, bool exists)
        {
            CheckDuplicateRoots(connection, transaction, repositoryID, !exists);
        }

        /// <summary>
        /// Creates the folder rows missing for the folders the saved entries are filed under.
        /// </summary>
        private void UpdateConnectionFolders(List<Connection> connections, IDbTransaction transaction)
        {
            var folders = connections
                .Where(c => c != null && !string.IsNullOrEmpty(c.Group))
                .SelectMany(c => ParentFolders(c.Group))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();

            foreach (string folder in folders)
            {
                var parameters = new[]
                {
                    CreateParameter("@GroupName", folder),
                    CreateParameter("@ConnectionType", (int)ConnectionType.Group),
                    CreateParameter("@DefaultRepositoryID", ConnectionDefinitionManager.DefaultRepositoryID),
                    CreateParameter("@RepositoryID", GetGuidValue(RepositoryID, ConnectionDefinitionManager.DefaultRepositoryID))
                };
                int count = ExecuteScalar(string.Format("SELECT COUNT(*) FROM {0}{1} WHERE [Group] = @GroupName AND ConnectionType = @ConnectionType AND COALESCE(RepositoryID, @DefaultRepositoryID) = @RepositoryID",
                    SQLTablePrefix, TableConnection), transaction, parameters);

                if (count == 0)
                {
                    var group = new Connection { ConnectionType = ConnectionType.Group, Group = folder, Name = folder.Split('\\').Last() };
                    InsertConnection(group, transaction, SecurityProvider, null);
                }
            }
        }

        private static IEnumerable<string> ParentFolders(string group)
        {
            string[] parts = group.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            for (int index = 1; index <= parts.Length; index++)
            {
                yield return string.Join(@"\", parts, 0, index);
            }
        }

        /// <summary>
        /// Stores the entry overrides of the current user in the user's account, with the hash the security sub data
        /// source reads to see whether they changed.
        /// </summary>
        private void SaveConnectionOverridesContent(string content)
        {
            if (SecurityManager.UserInfoID == null)
            {
                return;
            }

            string hash = string.Empty;
            if (!string.IsNullOrEmpty(content))
            {
                using (var md5 = System.Security.Cryptography.MD5.Create())
                {
                    hash = BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(content))).Replace("-", string.Empty);
                }
            }

            ExecuteNonQuery(string.Format("UPDATE {0}UserAccount SET ConnectionOverrides = @ConnectionOverrides, ConnectionOverridesHash = @ConnectionOverridesHash WHERE Id = @Id", SQLTablePrefix),
                new[]
                {
                    CreateParameter("@ConnectionOverrides", content),
                    CreateParameter("@ConnectionOverridesHash", hash),
                    CreateParameter("@Id", GetGuidValue(SecurityManager.UserInfoID.Value, null))
                });
        }

        #endregion

        #region User roaming settings

        private void InsertUserRoamingSetting(UserRoamingSettingType settingType, string cacheId, string data, Guid userId)
        {
            ExecuteNonQuery(string.Format("INSERT INTO {0}UserRoamingSetting (SettingGuid, SettingName, SettingKey, SettingData) VALUES (@PsId, @SettingName, @SettingKey, @SettingData)", SQLTablePrefix),
                new[]
                {
                    CreateParameter("@PsId", GetGuidValue(userId, null)),
                    CreateParameter("@SettingName", (int)settingType),
                    CreateParameter("@SettingKey", cacheId),
                    CreateParameter("@SettingData", data)
                });
        }

        /// <summary>
        /// Replaces the setting the user already has, in the data source in use.
        /// </summary>
        private static void UpdateCurrentUserRoamingSetting(UserRoamingSettingType settingType, string cacheId, string data, Guid userId)
        {
            if (!(ConnectionManager.DataSource is DatabaseConnectionDataSource dataSource))
            {
                return;
            }

            dataSource.ExecuteNonQuery(string.Format("UPDATE {0}UserRoamingSetting SET SettingKey = @SettingKey, SettingData = @SettingData WHERE SettingGuid = @PsId AND SettingName = @SettingName", dataSource.SQLTablePrefix),
                new[]
                {
                    dataSource.CreateParameter("@SettingKey", cacheId),
                    dataSource.CreateParameter("@SettingData", data),
                    dataSource.CreateParameter("@PsId", dataSource.GetGuidValue(userId, null)),
                    dataSource.CreateParameter("@SettingName", (int)settingType)
                });
        }

        #endregion

        #region Deleting

        internal virtual void DeleteConnectionsInTransaction(IEnumerable<Connection> connections, IDbTransaction dbTransaction)
        {
            if (dbTransaction == null || connections == null)
            {
                return;
            }

            foreach (var connection in connections.Where(c => c != null))
            {
                ExecuteNonQuery(string.Format("DELETE FROM {0}{1} WHERE ID = @ID", SQLTablePrefix, TableConnection), dbTransaction,
                    new[] { CreateParameter("@ID", GetGuidValue(connection.ID, null)) });
            }
        }

        #endregion
    }
}
