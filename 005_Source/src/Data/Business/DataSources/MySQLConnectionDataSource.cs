/*
 * Describes a MySQL repository data source: its connection settings, how they are serialized, and
 * the MySQL-specific SQL, connection and command handling used by the shared database data-source
 * base. The ConnectionString getter combines host, database, port and timeout with credentials. It
 * tries session credentials first, then PowerShell-supplied ones or an interactive prompt, then
 * the stored User and Password, or the Windows user name under integrated security. The stored
 * password is kept encrypted in SafePassword, the only password form that is serialized. Reader
 * and script methods wrap command creation, parameters and preparation over a given connection or
 * transaction.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using MySql.Data.MySqlClient;
using System.Data.Common;
using System.Diagnostics;
using Core;
using Core.Graphics;
using Daldevel;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources.MySQL;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable]
    [XmlSerializerAssembly("Services.XmlSerializers")]
    public partial class MySQLConnectionDataSource : DatabaseConnectionDataSource
    {
        public override IImage DashboardImageLarge
        {
            get
            {
                return ImageResources.DashboardMySQLLarge;
            }
        }
        public override IImage ImageLarge
        {
            get
            {
                return ImageResources.DataSourceMySQLLarge;
            }
        }
        public override IImage ImageSmall
        {
            get
            {
                return ImageResources.DataSourceMySQLSmall;
            }
        }

        /// <summary>
        /// Sets defaults of 30 for Timeout, 60 for CommandTimeout and 3306 for Port. The port
        /// default matches Port's DefaultValue, so XmlSerializer does not write an unchanged port.
        /// </summary>
        public MySQLConnectionDataSource()
        {
            Timeout = 30;
            CommandTimeout = 60;
            Port = 3306;
        }

        public override bool AllowDataSourceSettingsHistory
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Reading this property may show UI and may throw. When AlwaysAskForPassword is set and
        /// session credentials are incomplete, it fills them from PowerShell credentials found by
        /// this data source's ID, or else from AskCredentials, which can throw
        /// UserCancelConnectionException or GoOfflineException.
        /// </summary>
        public override string ConnectionString
        {
            get
            {
                string userNameResult = string.Empty;
                DataSourcePowerShellCredentials powerShellCredentials = null;
                Guid id = Guid.Empty;
                MySqlConnectionStringBuilder connectionBuilder = new MySqlConnectionStringBuilder();
                connectionBuilder.Server = Host;
                connectionBuilder.Database = Database;
                connectionBuilder.ConnectionTimeout = (uint)Timeout;

                // Port 0 and port 3306 are both left to the builder's default.
                if (Port != 0 && Port != 3306)
                {
                    connectionBuilder.Port = Convert.ToUInt32(Port);
                }
                
                if (!IntegratedSecurity)
                {
                    if (AlwaysAskForPassword && (StringUtils.IsNullOrEmpty(ConnectionPassword) || string.IsNullOrEmpty(ConnectionUserName)))
                    {
                        // The wait indicator is hidden before credentials are looked up or
                        // requested.
                        UIService.HideWaitProgress();

                        id = ID;
                        powerShellCredentials = DataSourceManager.FindPowerShellCredentials(id.ToString());

                        if (powerShellCredentials != null)
                        {
                            ConnectionUserName = powerShellCredentials.UserName;
                            ConnectionPassword = powerShellCredentials.Password;
                        }
                        else
                        {
                            StackTrace stackTrace = new StackTrace();
                            LogManager.LogDebug("Asking Credentials" + (stackTrace == null ? (string)null : stackTrace.ToString()), DebugLevel.Debug, false);
                            AskCredentials();
                        }
                    }

                    // Missing session values fall back to the stored Password and User. They are
                    // kept in ConnectionPassword and ConnectionUserName for later reads.
                    if (StringUtils.IsNullOrEmpty(ConnectionPassword))
                        ConnectionPassword = StringUtils.ToSecureString(Password);

                    if (string.IsNullOrEmpty(ConnectionUserName))
                        ConnectionUserName = User;

                    if (!StringUtils.IsNullOrEmpty(ConnectionPassword))
                    {
                        connectionBuilder.Password = StringUtils.FromSecureString(ConnectionPassword);
                    }

                    if (!string.IsNullOrEmpty(ConnectionUserName))
                    {
                        connectionBuilder.UserID = ConnectionUserName;
                    }
                }


                connectionBuilder.AllowUserVariables = true;
                userNameResult = connectionBuilder.ToString();

                // Integrated security appends a User Id built from the current Windows user name,
                // with no password; for example, CORP\svc gives ";User Id=CORPsvc".
                if (IntegratedSecurity)
                {
                    userNameResult = string.Format("{0};User Id={1}", userNameResult, GetMySqlUserNameFromDomainName(SecurityManager.CurrentWindowsUserName));
                }

                return InjectAdvancedSettings(userNameResult);
            }
        }

        public override DataSourceCategory DataSourceCategory { get { return DataSourceCategory.SQL; } }
        public override DataSourceCategoryDetail DataSourceCategoryDetail { get { return DataSourceCategoryDetail.SQLDatabase; } }
        public override DataSourceType DataSourceType { get { return DataSourceType.MySQL; } }
        public override DataSourceUsage DataSourceUsage { get { return DataSourceUsage.Default; } }
        /// <summary>
        /// Shows the localized default login mode under integrated security; otherwise shows the
        /// session user name, falling back to the stored User.
        /// </summary>
        public override string Description
        {
            get
            {
                string description = this.IntegratedSecurity
                    ? LocalizationManager.GetEnumText(SqlServerLoginMode.Default)
                    : !string.IsNullOrEmpty(this.ConnectionUserName)
                        ? this.ConnectionUserName
                        : this.User;
                return string.Format(MsgResources.MySQLConnectionDataSourceDescriptionFormat, base.Description, this.Database, description);
            }
        }
        public string Host { get; set; }
        [DefaultValue(false)]
        public bool IntegratedSecurity { get; set; }

        public override bool IsAdvancedDataSource { get { return true; } }

        public override bool IsOriginalRepositoryIDSupported { get { return true; } }

        public override bool IsSystemAdministrator
        {
            get { return this.Security.IsSystemAdministrator; }
        }
        public override int MaxUpgradeRetry { get { return 1; } }

        /// <summary>
        /// Unlike ConnectionString, this never prompts. It uses the stored User and Password and
        /// resolves the host to an IP. Under integrated security it drops both credentials in
        /// favour of the Windows-derived User Id.
        /// </summary>
        public string MySqlConnectionString
        {
            get
            {
                string userName = string.Empty;
                MySqlConnectionStringBuilder connectionBuilder = new MySqlConnectionStringBuilder();
                connectionBuilder.Server = this.ResolveHostIp();
                connectionBuilder.UserID = this.User;
                connectionBuilder.Password = this.Password;
                connectionBuilder.Database = this.Database;
                connectionBuilder.ConnectionTimeout = (uint)Timeout;

                if (IntegratedSecurity)
                {
                    connectionBuilder.Password = null;
                    connectionBuilder.UserID = null;
                }

                if (Port != 0 && Port != 3306)
                {
                    connectionBuilder.Port = Convert.ToUInt32(Port);
                }

                connectionBuilder.AllowUserVariables = true;
                string userNameResult = connectionBuilder.ToString();

                if (IntegratedSecurity)
                {
                    userName = GetMySqlUserNameFromDomainName(SecurityManager.CurrentWindowsUserName);
                    userNameResult = string.Format("{0};User Id={1}", userNameResult, userName);
                    return this.InjectAdvancedSettings(userNameResult);
                }

                return InjectAdvancedSettings(userNameResult);
            }
        }

                /// <summary>
                /// Plain-text view of SafePassword, excluded from XML. Each access decrypts or
                /// encrypts with the simple XML salt, and an empty value maps to an empty
                /// SafePassword in both directions.
                /// </summary>
                [XmlIgnore]
        public string Password
        {
            get
            {
                return string.IsNullOrEmpty(this.SafePassword) ? string.Empty : EncryptionManager.DecryptBasic(this.SafePassword, GetSimpleXmlSalt());
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.SafePassword = string.Empty;
                    return;
                }
                this.SafePassword = EncryptionManager.EncryptBasic(value, GetSimpleXmlSalt());
            }
        }
        [DefaultValue(3306)]
        public int Port { get; set; }
        /// <summary>
        /// Encrypted password as written to XML; ShouldSerializeSafePassword leaves it out under
        /// integrated security.
        /// </summary>
        public string SafePassword { get; set; }
        public override ServerType ServerType
        {
            get { return ServerType.SqlServerDatabase; }
        }
        public override bool SupportDatabaseDiagnostic { get { return true; } }
        public override bool SupportDataSourceInfoHtml { get { return true; } }
        public override bool SupportIntelligentCaching { get { return true; } }
        public override bool SupportLastUsageLogs { get { return true; } }
        public override bool SupportMultiVaultSearch { get { return true; } }
        public override bool SupportPingOnline { get { return true; } }
        public override bool SupportRoamingSettings
        {
            get
            {
                return base.SupportRoamingSettings;
            }
        }
        public override bool SupportTimeBasedAccess
        {
            get
            {
                return base.SupportTimeBasedAccess;
            }
        }
        public override string SvgName
        {
            get { return SvgNames.MySQL; }
        }
        public int Timeout { get; set; }
        public override string TypeName { get { return "MySQLConnectionDataSource"; } }
        public string User { get; set; }
        public bool UserNameEditable { get; set; }


        internal override string SqlDatabaseIndexRenameQueryFormat
        {
            get { return @"
                RENAME {0} {1} to {2}"; }
        }

        /// <summary>
        /// Returns a single all-NULL row. The primary-key-column variant below adds WHERE 1=0, so
        /// it gives the same column shape with no rows.
        /// </summary>
        internal override string SqlTableNameFormatSystemObject
        {
            get { return "SELECT NULL AS db_name, NULL AS table_name"; }
        }

        internal override string SqlTablePrimaryKeyColumnNameFormatSystemObject
        {
            get { return "SELECT NULL AS db_name, NULL AS table_name, NULL AS column_name WHERE 1=0"; }
        }

        /// <summary>
        /// In this format, {0} is the schema or catalog name and {1} is the table name. A row comes
        /// back only when that table has a primary key. The catalog test accepts rows where
        /// TABLE_CATALOG is null and the schema matches, or where the catalog itself matches.
        /// </summary>
        internal override string SqlTablePrimaryKeyExistsFormat
        {
            get
            {
                return @"SELECT '1' AS is_exists
                FROM information_schema.TABLE_CONSTRAINTS 
                WHERE information_schema.TABLE_CONSTRAINTS.CONSTRAINT_TYPE = 'PRIMARY KEY'
                AND ((information_schema.TABLE_CONSTRAINTS.TABLE_CATALOG IS NULL AND TABLE_SCHEMA = '{0}') OR (information_schema.TABLE_CONSTRAINTS.TABLE_CATALOG = '{0}'))
                AND information_schema.TABLE_CONSTRAINTS.TABLE_NAME = '{1}'";
            }
        }

        protected override string SQLConcatSeparator
        {
            get { return "ws~p"; }
        }

        protected override string SQLServerCurrentVersion
        {
            get
            {
                // the @@version return something like:
                //                       10.2.12-MariaDB
                //                       5.5.30-0ubuntu0.12.04.1-log
                //                       5.6.19-0ubuntu0.14.04.1
                // the first 2 version numbers are important. 
                return @"
                    SELECT 
                        CAST(substring(@@version, 1, LOCATE('.', @@version, LOCATE('.', @@version)+1) - 1) AS CHAR(100)) AS VersionString
                        ,
                        CAST(SUBSTRING_INDEX(@@version, '-', 1) AS CHAR(100)) AS BuildString
                        ,
                        'default' AS ServicePackString
                    ";
            }
        }

        protected override bool SupportAttachmentCount { get { return true; } }
        protected override bool SupportHandbookCount { get { return true; } }
        protected override bool SupportTodoOpenCount { get { return true; } }

        /// <summary>
        /// Opens a connection only to read the server's "Databases" schema collection; the
        /// connection is disposed as the table is returned.
        /// </summary>
        public static System.Data.DataTable GetDatabases(string connectionString)
        {
            using (var connection = connectionString.NewConnectionSafe())
            {
                connection.OpenConnectionSafe();

                return connection.GetSchema("Databases");
            }
        }

        public static string GetMySqlUserNameFromDomainName(string userName)
        {
            if (string.IsNullOrEmpty(userName))
                return userName;
            
            // Backslashes and spaces are removed and only the last 16 characters are kept. For
            // example, "DOMAIN\averylongusername" becomes "DOMAINaverylongusername" (23
            // characters) and then "verylongusername"; shorter names come back only stripped.
            string domainStrippedConnectionString = userName.Replace("\\", "").Replace(" ", "");

            //MySQL Username don't support more than 16 char
            if (domainStrippedConnectionString.Length > 16)
                domainStrippedConnectionString = domainStrippedConnectionString.Substring(domainStrippedConnectionString.Length - 16, 16);
            return domainStrippedConnectionString;
        }

        //Return Error if any else string.empty
        public static string TestConnection(string connectionString)
        {
            // There are two failure forms: OpenConnectionSafe returning false gives the generic
            // ConnectionFailed text, and a thrown exception gives its own message.
            try
            {
                using (MySqlConnection conn = connectionString.NewConnectionSafe())
                {
                    return conn.OpenConnectionSafe() ? string.Empty : Daldevel.RemoteDesktopManager.Properties.MsgResources.ConnectionFailed;
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// After the base assignment, copies this instance's settings onto the data source passed
        /// in, including the session credentials and the encrypted password. A non-MySQL argument
        /// gets only the base assignment.
        /// </summary>
        public override void Assign(BaseConnectionDataSource dataSource)
        {
            base.Assign(dataSource);

            if (dataSource is MySQLConnectionDataSource)
            {
                var original = dataSource as MySQLConnectionDataSource;

                if (original == null)
                    return;

                original.CommandTimeout = CommandTimeout;
                original.Database = Database;
                original.Host = Host;
                original.UserNameEditable = UserNameEditable;
                original.Port = Port;
                original.User = User;
                original.AlwaysAskForPassword = AlwaysAskForPassword;
                original.ConnectionUserName = ConnectionUserName;
                original.AdvancedParameters = AdvancedParameters;
                original.Timeout = Timeout;
                original.SafePassword = SafePassword;
                original.IntegratedSecurity = IntegratedSecurity; 
                original.ConnectionPassword = ConnectionPassword;
               
            }
        }

        /// <summary>
        /// Records a hash of the session password and the session user name for offline use. With
        /// no session user, it falls back to the logged-in user name from Security. It does not
        /// contact the server and returns true on every call.
        /// </summary>
        public override bool Authenticate()
        {
            base.OfflineEngine.OfflineHash = EncryptionManager.CreateHash(StringUtils.FromSecureString(this.ConnectionPassword));

            base.OfflineEngine.OfflineUserName = this.ConnectionUserName;

            if (string.IsNullOrEmpty(base.OfflineEngine.OfflineUserName) && this.Security != null)
            {
                this.OfflineEngine.OfflineUserName = this.Security.CurrentLoggedUserName;
            }

            return true;
        }

        public override void ClearCredentials()
        {
            base.ClearCredentials();

            this.Password = string.Empty;
            this.User = string.Empty;
        }

        /// <summary>
        /// The bytes are reversed before BitConverter reads them, so on a little-endian host the
        /// first byte is the most significant. Seven zero bytes followed by 1 give 1. Fewer than
        /// eight bytes make BitConverter throw an ArgumentException.
        /// </summary>
        public override object ConvertVersionFromBytes(byte[] bytes)
        {
            return BitConverter.ToUInt64(Enumerable.Reverse(bytes).ToArray(), 0);
        }

        /// <summary>
        /// Mirror of ConvertVersionFromBytes for ulong values; any other type is left to the base
        /// conversion.
        /// </summary>
        public override byte[] ConvertVersionToBytes(object value)
        {
            if (value is ulong)
            {
                return Enumerable.Reverse(BitConverter.GetBytes((ulong)value)).ToArray();
            }

            return base.ConvertVersionToBytes(value);
        }

        public override System.Data.IDbConnection CreateDbConnection(string connectionString)
        {
            return connectionString.NewConnectionSafe();
        }

        /// <summary>
        /// With the stored password cleared and AlwaysAskForPassword set, the next ConnectionString
        /// read prompts whenever the session credentials are empty.
        /// </summary>
        public override void DisableDataSourcePassword()
        {
            base.DisableDataSourcePassword();

            this.SafePassword = string.Empty;
            this.AlwaysAskForPassword = true;
        }

        /// <summary>
        /// The command is disposed only if setup or execution throws; on success it stays alive
        /// behind the returned reader. The stopwatch times only until ExecuteReader returns, not
        /// the reading of rows.
        /// </summary>
        public override IDataReader ExecuteReader(string sql, IDbConnection dbConnection, IDbDataParameter[] parameters)
        {
            using (DebugStopwatch debugStopwatch = DebugStopwatchManager.Create(FormatLogSQL(sql), 
                turnOn: true, 
                profilerLevel: ProfilerLevel.LogOtherQuery))
            {
                var dbCommand = CreateDbCommand(sql, dbConnection);

                try
                {
                    AddParameters(dbCommand, parameters);

                    PrepareDbCommand(dbCommand);

                    return dbCommand.ExecuteReader();
                }
                catch
                {
                    if (dbCommand != null)
                        dbCommand.Dispose();

                    throw;
                }
            }
        }

        public override IDataReader ExecuteReader(string sql, IDbTransaction dbTransaction, IDbDataParameter[] parameters = null)
        {
            using (DebugStopwatch debugStopwatch = DebugStopwatchManager.Create(FormatLogSQL(sql),
                turnOn: true,
                profilerLevel: ProfilerLevel.LogOtherQuery))
            {
                // The connection is taken from the transaction, and parameters are added only when
                // the optional array is non-empty.
                var dbCommand = CreateDbCommand(sql, dbTransaction.Connection);

                try
                {
                    dbCommand.Transaction = dbTransaction;

                    if (!ArrayUtils.IsNullOrEmpty(parameters))
                        AddParameters(dbCommand, parameters);

                    PrepareDbCommand(dbCommand);

                    return dbCommand.ExecuteReader();
                }
                catch
                {
                    if (dbCommand != null)
                        dbCommand.Dispose();

                    throw;
                }
            }
        }

        public override int ExecuteScript(string script, System.Data.IDbConnection dbConnection)
        {
            return ExecuteScriptCore(script, dbConnection, null);
        }

        /// <summary>
        /// Both ExecuteScript overloads go through ExecuteScriptCore; this one takes its connection
        /// from the transaction.
        /// </summary>
        public override int ExecuteScript(string script, System.Data.IDbTransaction dbTransaction)
        {
            var dbConnection = dbTransaction.Connection;
            return ExecuteScriptCore(script, dbConnection, dbTransaction);
        }

        public override string GetErrorMessageInformation()
        {
            return "Database version: " + this.Upgrader.DatabaseVersion.ToString();
        }

        public override string GetSchemaXml()
        {
            // Uses ConnectionString, so it can prompt for credentials like any other read of that
            // property.
            return this.ConnectionString.GetDatabaseSchema();
        }

        public override void OfflineCacheDirty(BaseConnectionDataSource original)
        {
            base.OfflineCacheDirty(original);

            if (!this.IsOfflineCacheDirty)
            {
                MySQLConnectionDataSource dataSource = original as MySQLConnectionDataSource;

                if (dataSource == null)
                {
                    return;
                }

                // The flag is set before the comparisons. Returning early at any check where
                // OriginalCompare yields true, or where UserNameEditable or IntegratedSecurity
                // differ, leaves it set, and only passing every check clears it. A non-MySQL
                // original returns before the flag is touched.
                this.IsOfflineCacheDirty = true;

                if (BaseConnectionDataSource.OriginalCompare(dataSource.Database, Database))
                {
                    return;
                }

                if (BaseConnectionDataSource.OriginalCompare(dataSource.SafePassword, SafePassword))
                {
                    return;
                }

                if (BaseConnectionDataSource.OriginalCompare(dataSource.Host, Host))
                {
                    return;
                }

                if (BaseConnectionDataSource.OriginalCompare(dataSource.User, User))
                {
                    return;
                }

                if (BaseConnectionDataSource.OriginalCompare(dataSource.ConnectionPassword, ConnectionPassword))
                {
                    return;
                }

                if (BaseConnectionDataSource.OriginalCompare(dataSource.ConnectionUserName, ConnectionUserName))
                {
                    return;
                }

                if (dataSource.UserNameEditable != UserNameEditable)
                {
                    return;
                }

                if (dataSource.IntegratedSecurity != IntegratedSecurity)
                {
                    return;
                }

                this.IsOfflineCacheDirty = false;
            }
        }

        public override void OpenConnection(IDbConnection dbConnection)
        {
            dbConnection.OpenConnectionSafe();
        }

        public override bool PingOnline()
        {
            try
            {
                if (string.IsNullOrEmpty(Host))
                    return false;

                // With the TCP ping method, or a host containing "data source=", the source is
                // reported online without probing. Otherwise PingManager checks the host and port,
                // and any exception is logged and reported as offline.
                if (PingOnlineMethod == PingOnlineMethod.TCP || Host.ToLower().Contains("data source="))
                {
                    return true;
                }

                return PingManager.IsOnline(new IsOnlineParameter(Host, Port));
            }
            catch (Exception e)
            {
                LogManager.LogSilentError(e);
                return false;
            }
        }

        /// <summary>
        /// Follows XmlSerializer's ShouldSerialize pattern: under integrated security the password,
        /// user and editable flag are all left out of the XML, and User is also left out when it is
        /// empty.
        /// </summary>
        public bool ShouldSerializeSafePassword()
        {
            return !IntegratedSecurity;
        }

        public bool ShouldSerializeUser()
        {
            if (!IntegratedSecurity)
            {
                return !string.IsNullOrEmpty(this.User);
            }

            return false;
        }

        public bool ShouldSerializeUserNameEditable()
        {
            if (this.UserNameEditable)
            {
                return !IntegratedSecurity;
            }

            return false;
        }

        /// <summary>
        /// Maps "dd" and "d" to DAY and passes any other datepart through unchanged; for example,
        /// ("dd", 5, "NOW()") gives " DATE_ADD(NOW(), INTERVAL 5 DAY) ".
        /// </summary>
        public override string SQLGetDateAdd(string datepart, int number, string dateString)
        {
            return string.Format(" DATE_ADD({2}, INTERVAL {1} {0}) ", datepart == "dd" || datepart == "d" ? "DAY" : datepart, number, dateString);
        }
    }
}
