/*
 * Abstract base for connection data sources backed by a relational database. It holds connection
 * and database-login settings and builds ADO.NET connections, commands and parameters from the
 * subclass's ConnectionString, then runs SQL against them. A typical call creates a connection,
 * calls OpenConnection, creates a command, adds parameters, calls PrepareDbCommand and executes,
 * all inside a profiling stopwatch. Dialect differences come from virtual SQL fragments such as
 * SQLTablePrefix and SQLFromEmptyTable, which subclasses override. The database-login password is
 * kept only in encrypted form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Security;
using System.Text;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using SecurityManager = Daldevel.RemoteDesktopManager.Managers.SecurityManager;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public abstract partial class DatabaseConnectionDataSource : BaseConnectionDataSource, IDatabaseUpdater
    {
        /// <summary>
        /// CacheFieldName returns this column name when session caching is per connection;
        /// otherwise it returns CACHE_ENTRY_COLUMN.
        /// </summary>
        private const string CACHE_CONNECTION_COLUMN = "ConnectionCacheID";
        private const string CACHE_ENTRY_COLUMN = "IntelligentCacheID";

        private string _advancedParameters;
        private ISecurityProvider _securityProvider;
        private bool? _useCustomPassword;
        private bool _allowBetaDatabaseUpgrade;
        private bool _allowNonUpgradedDataSource;
        private int _commandTimeout;
        private string _connectionDomain;
        private SecureString _connectionPassword;
        private string _connectionUserName;
        private string _database;
        private string _DBLoginUserName;
        private string _safeDBLoginPassword;
        private readonly ServerType _serverType;
        private bool _silentUpgrade;
        private int _stopAtStep;
        private bool _useDBLogin;
        private bool _readyToQueryDatabase;
        private string _additionalInformation;

        protected DatabaseConnectionDataSource()
        {
            // The updater is handed this data source, so database upgrades run against this
            // instance's settings and virtual members.
            Upgrader = new DatabaseUpdater(this);
        }

        public abstract string ConnectionString { get; }

        /// <summary>
        /// True unless the user option disabling multi-threaded loading is set.
        /// </summary>
        private static bool IsParallelQueryEnabled => OptionManager.Options.DisableMultiThreadLoading == false;

        [DefaultValue("")]
        public string AdvancedParameters
        {
            // A null or empty stored value is returned as string.Empty rather than null.
            get => string.IsNullOrEmpty(_advancedParameters) ? string.Empty : StringUtils.NullToEmpty(_advancedParameters).Replace("", "").Replace("", "");
            set => _advancedParameters = value;
        }

        public bool AllowBetaDatabaseUpgrade
        {
            get => _allowBetaDatabaseUpgrade;
            set => _allowBetaDatabaseUpgrade = value;
        }

        public bool AllowNonUpgradedDataSource
        {
            get => _allowNonUpgradedDataSource;
            set => _allowNonUpgradedDataSource = value;
        }

        /// <summary>
        /// For example, with SessionCachingType.Connection this yields "ConnectionCacheID"; any
        /// other caching type yields "IntelligentCacheID".
        /// </summary>
        public string CacheFieldName => SessionCachingType == SessionCachingType.Connection ? CACHE_CONNECTION_COLUMN : CACHE_ENTRY_COLUMN;

        /// <summary>
        /// Caching is on only when the base class enables it and OfflineManager also allows cache
        /// mode for this data source.
        /// </summary>
        public override bool CachingEnabled => base.CachingEnabled ? OfflineManager.AllowOffline(this, OfflineMode.Cache) : false;

        public int CommandTimeout
        {
            get => _commandTimeout;
            set => _commandTimeout = value;
        }

        [XmlIgnore]
        public string ConnectionDomain
        {
            get => _connectionDomain;
            set => _connectionDomain = value;
        }

        [XmlIgnore]
        public SecureString ConnectionPassword
        {
            get => _connectionPassword;
            set => _connectionPassword = value;
        }

        [XmlIgnore]
        public string ConnectionUserName
        {
            get => _connectionUserName;
            set => _connectionUserName = value;
        }

        public string CurrentLoggedUserName => SecurityManager.CurrentLoggedUserName;

        /// <summary>
        /// When offline, the local UTC clock is used; otherwise the database is queried with the
        /// ODBC NOW() escape, followed by SQLFromEmptyTable, which subclasses may override.
        /// </summary>
        public override DateTime CurrentUtcTime => OfflineManager.IsOffline ? DateTime.UtcNow : ExecuteScalar<DateTime>("SELECT {fn NOW()}" + SQLFromEmptyTable);

        public virtual string Database
        {
            get => _database;
            set => _database = value;
        }

        [XmlIgnore]
        public string DBLoginPassword
        {
            // Decrypts SafeDBLoginPassword with the key from GetPasswordEncryptionKey; an empty
            // stored value returns empty without calling the decryptor.
            get => string.IsNullOrEmpty(SafeDBLoginPassword) ? string.Empty : EncryptionManager.DecryptBasic(SafeDBLoginPassword, GetPasswordEncryptionKey());
            // Only the encrypted form is stored, in SafeDBLoginPassword, with the same key the
            // getter uses; null or empty input stores an empty string.
            set => SafeDBLoginPassword = string.IsNullOrEmpty(value) ? string.Empty : EncryptionManager.EncryptBasic(value, GetPasswordEncryptionKey());
        }

        public string DBLoginUserName
        {
            get => _DBLoginUserName;
            set => _DBLoginUserName = value;
        }

        public bool IsAdministrator => SecurityManager.IsAdministrator;

        public bool IsDebug => OptionManager.Options.IsDebugLevel(DebugLevel.Debug);

        public bool IsDevelopmentComputer => SystemManager.IsDevelopmentComputer;


        [XmlIgnore]
        public override bool IsLogged
        {
            // True only when this is the data source ConnectionManager currently holds and that
            // manager is ready; the setter ignores assignments.
            get => ID == ConnectionManager.DataSource.ID ? ConnectionManager.IsReady : false;
            set { }
        }

        public virtual bool IsOriginalRepositoryIDSupported => false;
        public virtual bool IsSystemAdministrator => false;

        public virtual int MaxUpgradeRetry => 0;

        public string SafeDBLoginPassword
        {
            get => _safeDBLoginPassword;
            set => _safeDBLoginPassword = value;
        }

        [XmlIgnore]
        public ISecurityProvider SecurityProvider
        {
            // Without a provider of its own, the global provider from SecurityProviderManager is
            // used; ClearSecurityProvider restores this fallback by setting null.
            get => _securityProvider == null ? SecurityProviderManager.Provider : _securityProvider;
            set => _securityProvider = value;
        }

        public virtual ServerType ServerType => _serverType;

        [XmlIgnore]
        public bool SilentUpdate
        {
            get => _silentUpgrade;
            set => _silentUpgrade = value;
        }

        public virtual string SQLTablePrefix => string.Empty;

        [XmlIgnore]
        public int StopAtStep
        {
            get => _stopAtStep;
            set => _stopAtStep = value;
        }

        public override bool SupportOfflineMode => true;

        public virtual bool SupportResetConnectionHistorySQL => false;

        public virtual bool SupportStoredDataSourceSettings => true;

        [DefaultValue(false)]
        public virtual bool UseDBLogin
        {
            get => _useDBLogin;
            set => _useDBLogin = value;
        }

        [XmlIgnore]
        internal bool ReadyToQueryDatabase
        {
            get => _readyToQueryDatabase;
            set => _readyToQueryDatabase = value;
        }

        internal virtual string SQLFromEmptyTable => "";

        internal virtual string SQLRepositoryFilter => string.Empty;

        internal virtual string SQLAndOperator => " AND ";

        internal virtual string SQLAdditionalClause => "";

        protected virtual string SQLConcatSeparator => " ";

        protected virtual string SQLMaxVersion
        {
            get
            {
                // Both branches select the highest VersionNumber from the prefixed DatabaseVersion
                // table and append SQLServerCurrentVersion as placeholder {3}; they differ only in
                // the arguments passed for placeholders {1} and {2}.
                if (Security.IsRepositorySupported)
                {
                    return string.Format("SELECT MAX(VersionNumber)" +
                                         " FROM {0}DatabaseVersion" +
                                         " {1} {2}  {3}", SQLTablePrefix
                        , string.Format("", SQLRepositoryFilter)
                        , string.Format("", SQLTablePrefix, SQLRepositoryFilter)
                        , SQLServerCurrentVersion);
                }
                else
                {
                    return string.Format("SELECT MAX(VersionNumber)" +
                                         " FROM {0}DatabaseVersion" +
                                         " {1} {2}  {3}", SQLTablePrefix, string.Empty, string.Empty
                        , SQLServerCurrentVersion);
                }
            }
        }

        protected virtual string SQLServerCurrentVersion => "SELECT @@VERSION";

        protected virtual bool SupportAttachmentCount => false;

        protected virtual bool SupportHandbookCount => false;

        protected virtual bool SupportTodoOpenCount => false;

        public void ShowUpgradeError(Exception ex, DatabaseUpgradeAction action)
        {
            UIService.ShowValidationMessage(MsgResources.ADatabaseUpgradeIsRequiredConnectTo + ex.Message);
        }

        public static string BuildPredicates(List<string> predicates)
        {
            // A null or empty list yields an empty string.
            if (predicates == null || predicates.Count == 0)
            {
                return string.Empty;
            }

            // Predicates are joined with a literal " AND ", not SQLAndOperator; for example ["A =
            // 1", "B = 2"] becomes "A = 1 AND B = 2".
            var sb = new StringBuilder();
            for (int i = 0; i < predicates.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(" AND ");
                }

                sb.Append(predicates[i]);
            }

            return sb.ToString();
        }

        public static object ToDBGuid(string value)
        {
            // Null, empty, or any value for which StringUtils.ToGuid yields Guid.Empty is stored
            // as DBNull rather than a Guid.
            if (!string.IsNullOrEmpty(value) && (StringUtils.ToGuid(value) != Guid.Empty))
            {
                return new Guid(value);
            }

            return DBNull.Value;
        }

        public virtual void AfterUpgrade(bool silent)
        {
            // The success message is shown only for non-silent upgrades.
            if (!silent)
            {
                UIService.ShowMessage(MsgResources.DatabaseUpgradeSuccessful);
            }
        }

        public override void Assign(BaseConnectionDataSource dataSource)
        {
            if (dataSource == null)
            {
                return;
            }

            base.Assign(dataSource);

            // Values flow from this instance into the argument. Only the four database-login
            // settings are copied, and only when the target is also a
            // DatabaseConnectionDataSource.
            var de = dataSource as DatabaseConnectionDataSource;
            if (de != null)
            {
                de.AllowBetaDatabaseUpgrade = AllowBetaDatabaseUpgrade;
                de.SafeDBLoginPassword = SafeDBLoginPassword;
                de.DBLoginUserName = DBLoginUserName;
                de.UseDBLogin = UseDBLogin;
            }
        }

        /// <summary>
        /// Empty hook called before an upgrade; subclasses may override it.
        /// </summary>
        public virtual void BeforeUpgrade(bool silent)
        {
        }

        public override void ClearSecurityProvider()
        {
            SecurityProvider = null;
        }

        public virtual IDbCommand CreateDbCommand(string sql, IDbConnection dbConnection)
        {
            // The command is bound to the given connection only; it gets no transaction and no
            // parameters.
            var item = dbConnection.CreateCommand();
            item.CommandText = sql;
            return item;
        }

        /// <summary>
        /// Create a database connection from connectionstring and specified configuration
        /// </summary>
        /// <param name="connectTimeout">specific connection timeout</param>
        public IDbConnection CreateDbConnection(int? connectTimeout = null)
        {
            // Always targets the configured catalog, not the master catalog.
            return CreateDbConnection(connectTimeout, false);
        }

        public IDbConnection CreateDbConnection(int? connectTimeout, bool master)
        {
            // With master set, the catalog is replaced by MASTER_CATALOG_NAME; a non-null
            // connectTimeout is written into the connection string.
            string connectionString = ReplaceConnectionTimeoutField(ConnectionString, master ? DatabaseConstants.MASTER_CATALOG_NAME : null, connectTimeout);
            // Recomputed on every connection creation, so the flag reflects state at the most
            // recent CreateDbConnection call.
            ReadyToQueryDatabase = IsReadyToQueryDatabase();
            return CreateDbConnection(connectionString);
        }

        public virtual IDbDataParameter CreateParameter(string name, DbType dbType, object value)
        {
            var item = CreateParameter(name, value);
            // DbType is applied after the name and value are set.
            item.DbType = dbType;
            return item;
        }

        public virtual IDbDataParameter CreateParameter(string name, DbType dbType, object value, int size)
        {
            var item = CreateParameter(name, value);
            // Size and DbType are applied after the base overload has set the name and value.
            item.Size = size;
            item.DbType = dbType;
            return item;
        }

        public virtual IDbDataParameter CreateParameter(string name, object value)
        {
            var item = CreateParameter();
            item.ParameterName = name;
            // Null becomes DBNull.Value, so a null argument is sent as SQL NULL.
            if (value == null)
            {
                value = DBNull.Value;
            }
            item.Value = value;
            return item;
        }

        /// <summary>
        /// Empty hook receiving the database version number; subclasses may override it.
        /// </summary>
        public virtual void DatabaseVersionInit(int dbVersion)
        {
        }

        public override bool DeleteConnection(Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            IDbConnection dbConnection = CreateDbConnection();
            try
            {
                // A null connection from the factory is treated as failure.
                if (dbConnection == null)
                {
                    return false;
                }

                OpenConnection(dbConnection);
                IDbTransaction dbTransaction = dbConnection.BeginTransaction();
                try
                {
                    Todo.DeleteTodos(connection, dbTransaction);
                    Attachment.DeleteAttachments(connection, dbTransaction);
                    DeleteConnection(connection, dbTransaction);
                    // Commit runs only after all three deletes succeed; true is returned only from
                    // here.
                    dbTransaction.Commit();
                    return true;
                }
                catch (Exception exception)
                {
                    // Any failure rolls back, shows the full exception text to the user, logs it,
                    // and falls through to return false.
                    this.Rollback(dbTransaction);
                    UIService.ShowMessage(exception.ToString());
                    LogManager.LogError(exception);
                }
            }
            finally
            {
                // The finally block disposes the connection on every path, including the early
                // returns.
                dbConnection?.Dispose();
            }

            return false;
        }

        public override bool DeleteDataSourceSettingHistory(int historyId)
        {
            // The history ID is passed as a parameter rather than concatenated into the SQL.
            string sql = @"DELETE FROM " + SQLTablePrefix + "ConfigHistory where ConfigHistoryID = @HistoryId";
            IDbDataParameter[] parameters = new IDbDataParameter[]
            {
                CreateParameter("@HistoryId", historyId)
            };
            // Succeeds only when exactly one row is affected; a missing ID (0 rows) returns false.
            if (ExecuteNonQuery(sql, parameters) == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Execute a non sql
        /// </summary>
        public int ExecuteNonQuery(string sql)
        {
            // The typed null selects the parameter-array overload below.
            return ExecuteNonQuery(sql, (IDbDataParameter[])null);
        }

        /// <summary>
        /// Execute a non sql
        /// </summary>
        public int ExecuteNonQuery(string sql, IDbDataParameter[] parameters)
        {
            // The stopwatch wraps the whole call under the formatted SQL text. Each call opens its
            // own connection and disposes it when the command returns.
            using (var stopWatch = DebugStopwatchManager.Create(FormatLogSQL(sql), true, ProfilerLevel.ExecuteNonQuery))
            {
                using (IDbConnection dbConnection = CreateDbConnection())
                {
                    OpenConnection(dbConnection);
                    using (IDbCommand dbCommand = CreateDbCommand(sql, dbConnection))
                    {
                        if (parameters != null)
                        {
                            // A null parameter array skips binding entirely.
                            AddParameters(dbCommand, parameters);
                        }
                        // Runs after parameters are bound, so subclass preparation sees the
                        // complete command.
                        PrepareDbCommand(dbCommand);
                        return dbCommand.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Execute a non sql
        /// </summary>
        public int ExecuteNonQuery(string sql, IDbTransaction dbTransaction)
        {
            // Forwards to the transactional overload with no parameters and -1 as its final
            // argument.
            return this.ExecuteNonQuery(sql, dbTransaction, (IDbDataParameter[])null, -1);
        }
    }
}
