/*
 * Implements the SQL Server and Azure SQL variant of the database data source. It keeps server,
 * database and login settings, storing secrets only in encrypted form for XML serialization, and
 * turns them into a SqlClient connection string that depends on LoginMode. It asks the user for
 * credentials when none are available, so reading ConnectionString can show prompts and can throw
 * cancel or go-offline exceptions, which callers such as SelectRepository catch.
 * CreateDbConnection opens connections with retries on transient errors, and OpenConnection
 * accepts connections that are already open. Other members authenticate against the security sub
 * data source, produce schema diagnostics, rebuild indexes, migrate before an upgrade and
 * re-encrypt stored secrets in batches after a key change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Daldevel.Analytics.EventInfos.DataSource;
using Daldevel.RemoteDesktopManager.Business.DataSources.SQLServer;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable, XmlSerializerAssembly("Services.XmlSerializers")]
    public partial class SQLServerConnectionDataSource : DatabaseConnectionDataSource
    {
        /// <summary>
        /// The outer query reads user tables joined to their schemas and returns one generated
        /// statement per table. Each statement selects the table's object_id, its schema-qualified
        /// name with the brackets removed, and count(*) as [Count]. The bracketed name is used in
        /// the FROM clause so that unusual names still parse, while the unbracketed copy is used as
        /// the display value.
        /// </summary>
        internal const string DIAGNOS_ROW_COUNT_SQL = "with cteTable as (select object_id, '[' + s.Name + '].[' + t.Name + ']' as Name from sys.tables t inner join sys.schemas s on s.schema_id = t.schema_id)\r\nselect 'select ' + cast(object_id as nvarchar(10)) + ' as object_id, ''' + replace(replace(Name, '[', ''), ']', '') + ''' as Name, count(*) as [Count] from ' + Name from cteTable";

        internal const string DIAGNOS_SCHEMA = "\r\nselect\r\n    (select \r\n        @@servername as ServerName\r\n        ,db_name() as DatabaseName\r\n        ,user_name() as UserName\r\n        ,suser_name() as SUserName\r\n        ,@RDMVersion as RDMVersion\r\n        ,(select DatabaseVersion from DatabaseInfo) as DatabaseVersion\r\n        ,(select databasepropertyex(db_name(),'collation')) as Collation\r\n        ,(select\r\n            serverproperty('productversion') as [Product-Version] ,\r\n            serverproperty('productlevel') as [Product-Level],\r\n            serverproperty('edition') as Edition\r\n         for xml path(''), type, elements) as SQLServer\r\n        ,(select\r\n            (select max(version) from dbo.Connections) as 'dbo.Connections' , \r\n            (select max(version) from dbo.ConnectionHistory) as 'dbo.ConnectionHistory'\r\n            ,@@DBTS as [DBTS]\r\n         for xml path(''), type, elements) as Version\r\n        ,(SELECT DATABASEPROPERTYEX(db_name(), 'RECOVERY')) AS RecoveryModel\r\n    for xml PATH('Meta'), Type)\r\n    -- Data\r\n    ,(select * from (\r\n        select 1 as Tag, null Parent, ID 'Repository!1!ID', null 'Root!2', cast(null as int) 'SessionCount!3', cast(null as binary(8)) 'Version!4' from dbo.Repository\r\n        union\r\n        select distinct 1, null, isnull(RepositoryID, '00000000-0000-0000-0000-000000000000'), null, null, null from dbo.Connections\r\n        union\r\n        select 1, null, '00000000-0000-0000-0000-000000000000', null, null, null\r\n        union\r\n        select 1, null, '00000000-0000-0000-0000-000000910BA1', null, null, null\r\n        union\r\n        select 2, 1, isnull(RepositoryID, '00000000-0000-0000-0000-000000000000'), ID, null, null from dbo.Connections where ConnectionType = 92\r\n        union\r\n        select 3, 1, isnull(RepositoryID, '00000000-0000-0000-0000-000000000000'), null, count(*), null from dbo.Connections group by isnull(RepositoryID, '00000000-0000-0000-0000-000000000000')\r\n        union\r\n        select 4, 1, isnull(RepositoryID, '00000000-0000-0000-0000-000000000000'), null, null, max(version) from dbo.Connections group by isnull(RepositoryID, '00000000-0000-0000-0000-000000000000')\r\n    ) a order by 3, 4, 5, 6 for xml explicit, type) as Repositories\r\n    -- stats\r\n    ,(select o.type_desc '@Name', count(distinct object_id) '@Count'\r\n        from (select 'DEFAULT_CONSTRAINT' as type_desc union all\r\n                select 'FOREIGN_KEY_CONSTRAINT' union all\r\n                select 'PRIMARY_KEY_CONSTRAINT' union all\r\n                select 'SQL_TRIGGER' union all\r\n                select 'USER_TABLE') o\r\n            left outer join sys.all_objects a on o.type_desc = a.type_desc \r\n            left outer join sys.schemas s on s.schema_id = a.schema_id and s.name = 'dbo'\r\n        group by o.type_desc\r\n        for xml PATH('ObjectType'), ROOT('Summary'), Type)\r\n    -- tables\r\n    ,(\r\n        select\r\n            s.name as 'Schema', [Table].NAME as 'Name', isnull(c.[Count], 0) as [Count]\r\n            -- columns\r\n            ,(select COLUMN_NAME as Name, COLUMN_DEFAULT as [Default], d.Name as DefaultName, c.IS_NULLABLE as Nullable, c.DATA_TYPE as Type, case when CHARACTER_MAXIMUM_LENGTH = 2147483647 then null else CHARACTER_MAXIMUM_LENGTH end as Length, c.COLLATION_NAME as Collation\r\n            from INFORMATION_SCHEMA.COLUMNS c\r\n                inner join sys.columns c2 on c2.object_id = object_id(c.TABLE_SCHEMA + '.' + c.TABLE_NAME) and c2.name = c.COLUMN_NAME\r\n                left outer join sys.default_constraints d on d.parent_object_id = c2.object_id and d.parent_column_id = c2.column_id\r\n                    where c.TABLE_SCHEMA = s.name and c.TABLE_NAME = [Table].NAME\r\n                    order by 1\r\n                    for xml PATH('Column'), ROOT('Columns'), Type\r\n            )\r\n            -- constraints\r\n            ,(select name as Name,\r\n                (select (select 1 as Tag, null Parent, c.name as [Column!1!!ELEMENT], case when ic.is_included_column = 1 then 'Yes' else null end as [Column!1!Included]\r\n                    from sys.index_columns ic\r\n                        inner join sys.columns c on c.column_id = ic.column_id and c.object_id = ic.object_id\r\n                    where\r\n                        ic.object_id = i.object_id and ic.index_id = i.index_id\r\n                    order by ic.is_included_column asc, ic.key_ordinal\r\n                    for xml explicit, type).query('Column')) as [Columns],\r\n                    lower(type_desc) as Type, case is_unique when 1 then 'YES' else 'NO'  end as [Unique], case is_primary_key when 1 then 'YES' else 'NO' end as PrimaryKey, case is_unique_constraint when 1 then 'YES' else 'NO' end as [UniqueConstraint], case is_disabled when 1 then 'YES' else 'NO' end as [Disabled]\r\n                from sys.indexes i\r\n                where i.object_id = [Table].object_id\r\n                order by 1\r\n                for xml PATH('Constraint'), ROOT('Constraints'), Type\r\n            )\r\n            -- FK\r\n            ,(SELECT f.name AS ForeignKey, \r\n                   s.Name + '.' + object_name (f.referenced_object_id) AS ReferenceTableName, \r\n                   (select (select\r\n                        col_name(fc.parent_object_id, fc.parent_column_id) AS [Column], \r\n                        col_name(fc.referenced_object_id, fc.referenced_column_id) AS Reference\r\n                    from sys.foreign_key_columns as fc\r\n                    where f.object_id = fc.constraint_object_id\r\n                    order by 1, 2\r\n                    for xml PATH('Column'), ROOT('Columns'), Type).query('Columns/Column')) as Columns\r\n                FROM sys.foreign_keys AS f \r\n                    inner join sys.objects o on o.object_id = f.referenced_object_id\r\n                    inner join sys.schemas s on s.schema_id = o.schema_id\r\n                where f.parent_object_id = [Table].object_id\r\n                order by 1\r\n                for xml PATH('ForeignKey'), ROOT('ForeignKeys'), Type\r\n            )\r\n        from sys.tables [Table]\r\n            inner join sys.schemas s on [Table].schema_id = s.schema_id\r\n            left outer join ({0}) as c on c.object_id = [Table].object_id\r\n        where [Table].Name not in ('sysdiagrams')\r\n        order by Name\r\n        for xml PATH('Table'), Type\r\n    ) as [Tables]\r\n    \r\n    -- procedures\r\n    ,(select * from (\r\n                SELECT\r\n                    1 AS Tag,\r\n                    NULL AS Parent,\r\n                    NULL AS 'Procedures!1!',\r\n                    NULL AS 'Procedure!2!Name',\r\n                    NULL AS 'Procedure!2!Code!cdata'\r\n                union all\r\n                select 2, 1, null, [Procedure].name, c.definition\r\n                from sys.procedures as [Procedure]\r\n                    left outer join sys.all_sql_modules c on [Procedure].object_id = c.object_id\r\n                where [Procedure].name not in ('sp_creatediagram', 'sp_alterdiagram', 'sp_dropdiagram', 'sp_helpdiagramdefinition', 'sp_helpdiagrams', 'sp_renamediagram', 'sp_upgraddiagrams')\r\n            ) a\r\n        order by 4\r\n        for xml explicit, type)\r\n\r\n    -- triggers\r\n    ,(select * from (\r\n                SELECT\r\n                    1 AS Tag,\r\n                    NULL AS Parent,\r\n                    NULL AS 'Triggers!1!',\r\n                    NULL AS 'Trigger!2!Name',\r\n                    NULL AS 'Trigger!2!Code!cdata'\r\n                union all\r\n                select 2, 1, null, [Trigger].name, c.definition\r\n                from sys.triggers as [Trigger]\r\n                    left outer join sys.all_sql_modules c on [Trigger].object_id = c.object_id\r\n            ) a\r\n        order by 4\r\n        for xml explicit, type)\r\n\r\n    -- views\r\n    ,(select * from (\r\n                SELECT\r\n                    1 AS Tag,\r\n                    NULL AS Parent,\r\n                    NULL AS 'Views!1!',\r\n                    NULL AS 'View!2!Name',\r\n                    NULL AS 'View!2!Code!cdata'\r\n                union all\r\n                select 2, 1, null, [View].name, c.definition\r\n                from sys.views as [View]\r\n                    left outer join sys.all_sql_modules c on [View].object_id = c.object_id\r\n            ) a\r\n        order by 4\r\n        for xml explicit, type)\r\nfor xml PATH('Schema'), Type";

        internal const string DROP_CONSTRAINT_BY_FIELD_NAME = "DECLARE @ConstraintName sysname;\r\nSELECT \r\n    @ConstraintName = KCU.CONSTRAINT_NAME\r\nFROM INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS AS RC \r\n    INNER JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE AS KCU ON KCU.CONSTRAINT_CATALOG = RC.CONSTRAINT_CATALOG AND KCU.CONSTRAINT_SCHEMA = RC.CONSTRAINT_SCHEMA  AND KCU.CONSTRAINT_NAME = RC.CONSTRAINT_NAME\r\nWHERE\r\n    KCU.TABLE_NAME = '{0}' AND\r\n    KCU.COLUMN_NAME = '{1}' AND\r\n    KCU.CONSTRAINT_SCHEMA = 'dbo';\r\nIF @ConstraintName IS NOT NULL EXEC('alter table dbo.{0} drop constraint ' + @ConstraintName)";

        /// <summary>
        /// SQL error numbers that CreateDbConnection treats as worth retrying. Each call copies
        /// them into its own list, because IsTransient removes numbers as they match and the shared
        /// array must stay intact.
        /// </summary>
        private static readonly int[] TRANSIENT_ERROR_NUMBERS;

        /// <summary>
        /// Rebuild commands filled by PrepareIndexRebuild. They run parallel to the names that
        /// method returns, so IndexRebuild(i) runs the command for the i-th name.
        /// </summary>
        private string[] indexes;

        /// <summary>
        /// Backing field shared by LoginMode, IntegratedSecurity and UseDBLogin. All three write
        /// it, so during deserialization the last setter that assigns a value decides the mode.
        /// </summary>
        private SqlServerLoginMode loginMode;

        internal string FormatPair(string first, string second)
        {
            return string.Format(global::k.a(57580), first, second);
        }

        /// <summary>
        /// Returns the input unchanged when it is null or empty. Otherwise it overrides the catalog
        /// and/or raises the timeout to at least a fixed floor. Pooling is switched off whenever
        /// either parameter is applied, so connections with these one-off settings are not pooled
        /// alongside normal ones.
        /// </summary>
        internal override string GetConnectionStringWithAppendDatabaseParameters(string connectionString, string database = null, int? timeout = null)
        {
            if (string.IsNullOrEmpty(connectionString)) return connectionString;

            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);

            if (!string.IsNullOrEmpty(database))
            {
                builder.InitialCatalog = database;
                builder.Pooling = false;
            }

            if (timeout != null)
            {
                builder.ConnectTimeout = Math.Max(timeout.Value, global::l.c(1168));
                builder.Pooling = false;
            }

            return builder.ToString();
        }

        /// <summary>
        /// Counts below 1 are clamped, so GetTopClause(0) and GetTopClause(-5) both return "TOP
        /// (1)". GetTopClause(25) returns "TOP (25)".
        /// </summary>
        internal override string GetTopClause(int count = 1)
        {
            if (count < 1)
                count = 1;

            return $"TOP ({count})";
        }

        public string WebAppPhysicalPath { get; set; }

        #region public override Image ...
        public override Core.Graphics.IImage DashboardImageLarge => SqlAzure ? ImageResources.DashboardAzureLarge : ImageResources.DashboardSQLServerLarge;

        public override Core.Graphics.IImage ImageLarge => ImageResources.DataSourceSQLServerLarge;

        public override Core.Graphics.IImage ImageSmall => ImageResources.DataSourceSQLServerSmall;
        #endregion

        /// <summary>
        /// The Effective* helpers pick the database-login credentials when LoginMode is DBLogin and
        /// the stored User/Password otherwise.
        /// </summary>
        private bool IsDBLoginMode => this.LoginMode == SqlServerLoginMode.DBLogin;

        private string EffectivePassword => IsDBLoginMode ? DBLoginPassword : Password;

        private string EffectiveUserName => IsDBLoginMode ? DBLoginUserName : User;

        #region public static ...
        /// <summary>
        /// Gets SQL Server databases
        /// </summary>
        /// <param name="connectionString">The connection string</param>
        /// <returns></returns>
        public static Core.DataTable GetDatabases(string connectionString)
        {
            // Opens a connection only to read the server's "Databases" schema collection. The
            // connection is disposed before the caller uses the converted table.
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                con.Open();
                return con.GetSchema("Databases").ToPortableDataTable();
            }
        }

        /// <summary>
        /// Returns null on success and the caught exception on failure, instead of throwing. This
        /// lets callers show the error themselves.
        /// </summary>
        public static Exception TestDatabaseConnection(string connectionString)
        {
            Exception exception = null;
            try
            {
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    // In verbose debug mode the connection string is echoed to the user. The
                    // password is replaced in a parsed copy first, so the real value is never
                    // displayed.
                    if (OptionManager.Options.IsDebugLevel(DebugLevel.Verbose))
                    {
                        SqlConnectionStringBuilder con2 = new SqlConnectionStringBuilder(connectionString);
                        if (!string.IsNullOrEmpty(con2.Password))
                            con2.Password = global::k.a(48665);

                        Kernel.UIService.ShowMessage(string.Format(MsgResources.UsingConnectionStringX, con2));
                    }

                    con.Open();
                    // Opening the connection is not the whole test: a command is also executed, so
                    // a login that can connect but cannot query still fails here.
                    new SqlCommand(global::k.a(58013), con).ExecuteReader();
                }
            }
            catch (Exception ex)
            {
                exception = ex;
            }

            return exception;
        }

        #endregion

        /// <summary>
        /// Copies this instance's SQL Server settings onto the given data source after the base
        /// class copies the shared ones. If the target is not a SQLServerConnectionDataSource, only
        /// the base copy happens.
        /// </summary>
        public override void Assign(BaseConnectionDataSource dataSource)
        {
            base.Assign(dataSource);

            if (dataSource is SQLServerConnectionDataSource sqlDataSource)
            {
                sqlDataSource.Server = this.Server;
                sqlDataSource.Database = this.Database;
                sqlDataSource.User = this.User;
                sqlDataSource.AzureRedirectUri = this.AzureRedirectUri;
                sqlDataSource.SqlAzure = this.SqlAzure;
                sqlDataSource.ConnectionDomain = this.ConnectionDomain;
                sqlDataSource.AuthenticationPassword = this.AuthenticationPassword;
                sqlDataSource.AzureApplicationID = this.AzureApplicationID;
                sqlDataSource.AzureInteractiveMode = this.AzureInteractiveMode;
                sqlDataSource.CommandTimeout = this.CommandTimeout;
                sqlDataSource.ConnectionUserName = this.ConnectionUserName;
                sqlDataSource.AdvancedParameters = this.AdvancedParameters;
                sqlDataSource.Domain = this.Domain;
                sqlDataSource.SafePassword = this.SafePassword;
                sqlDataSource.PingOnlineMethod = this.PingOnlineMethod;
                sqlDataSource.Timeout = this.Timeout;
                sqlDataSource.LoginMode = this.LoginMode;
                sqlDataSource.ConnectionPassword = this.ConnectionPassword;
                sqlDataSource.UserNameEditable = this.UserNameEditable;
                sqlDataSource.AlwaysAskForPassword = this.AlwaysAskForPassword;
            }
        }

        /// <summary>
        /// Repositories are counted only when usage sharing is on and analytics are disabled
        /// neither by policy nor by option. In every other case the event reports 0 repositories.
        /// </summary>
        public override DataSourceEventInfo GetEventInfo(int numberOfConnections)
        {
            int numberOfRepositories = OptionManager.Options.ShareUsageData && !PolicyManager.Policy.DisableAnalytics
                && !OptionManager.Options.DisableSendingAnalytics ? RepositoryManager.Repositories.Length : 0;
            return new DataSourceEventInfo(DataSourceType.ToString(), numberOfConnections,
                 new SQLServerEventInfo(LoginMode.ToString(), SqlAzure, numberOfRepositories));
        }

        /// <summary>
        /// Reading ConnectionString can prompt for credentials. A cancel or go-offline choice there
        /// ends the selection with null instead of propagating. Credential remembering is hidden
        /// for this prompt.
        /// </summary>
        public RepositoryEntity SelectRepository()
        {
            string connstring;

            try
            {
                RememberCredentialsVisible = false;
                connstring = ConnectionString;
            }
            catch (GoOfflineException)
            {
                return null;
            }
            catch (UserCancelConnectionException)
            {
                return null;
            }
            // TestConnection returns an empty string on success, so any non-empty text is an error
            // message to show before giving up.
            string testresult = TestConnection(connstring);
            if (!string.IsNullOrEmpty(testresult))
            {
                if (!string.IsNullOrEmpty(testresult))
                    Kernel.UIService.ShowValidationMessage($"{MsgResources.UnableToConnectToTheDatabaseCrLfCrLf + testresult}");
                return null;
            }
            List<RepositoryEntity> reposs = new List<RepositoryEntity>();
            // A "Default" entry with Guid.Empty is always listed first. The server repositories
            // follow, sorted by name.
            reposs.Add(new RepositoryEntity() { ID = Guid.Empty, Name = UIResources.lblDefault });
            reposs.AddRange(this.Security.GetRepositories(false).OrderBy(el => el.Name).ToArray());

            var result = Kernel.UIService.ShowSelectRepository(reposs);
            if (result.Canceled)
                return null;
            return result.Repository;
        }

        /// <summary>
        /// XmlSerializer calls ShouldSerializeX methods to decide whether X is written. The
        /// encrypted password is always written, while User is skipped when empty.
        /// </summary>
        public bool ShouldSerializeSafePassword()
        {
            return true;
        }

        public bool ShouldSerializeUser()
        {
            return (string.IsNullOrEmpty(User)) == false;
        }


        #region Connection String
        /// <summary>
        /// Builds an Azure Active Directory integrated connection string with no user or password.
        /// The server name goes through NormalizeAzureServer.
        /// </summary>
        private string ConnectionStringSqlAuthentication()
        {
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = NormalizeAzureServer(ResolvedServer),
                InitialCatalog = ResolvedDatabase,
                Authentication = SqlAuthenticationMethod.ActiveDirectoryIntegrated,
                ConnectTimeout = Timeout
            };

            return InjectAdvancedSettings(builder.ToString());
        }

        /// <summary>
        /// Uses the builder indexer with keyword names rather than typed properties. It sets the
        /// user to ConnectionUserName, enables pooling and ends by adding the advanced settings
        /// like the other builders do.
        /// </summary>
        private string ConnectionStringDefault()
        {
            var builder = new SqlConnectionStringBuilder();
            builder[global::k.a(1479)] = ResolvedServer;
            builder.UserID = ConnectionUserName;
            builder[global::k.a(58041)] = ResolvedDatabase;
            builder[global::k.a(58697)] = Timeout;
            builder[global::k.a(58713)] = true;
            builder.Pooling = true;

            string retVal = builder.ToString();

            return InjectAdvancedSettings(retVal);
        }

        /// <summary>
        /// Azure AD password login. The session password is taken out of its SecureString only to
        /// place it in the builder.
        /// </summary>
        private string ConnectionStringDatabaseAuthentication()
        {
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = NormalizeAzureServer(ResolvedServer),
                InitialCatalog = ResolvedDatabase,
                Authentication = SqlAuthenticationMethod.ActiveDirectoryPassword,
                ConnectTimeout = Timeout,
                UserID = ConnectionUserName,
                Password = StringUtils.FromSecureString(ConnectionPassword)
            };

            return InjectAdvancedSettings(builder.ToString());
        }

        /// <summary>
        /// When LoginMode is Windows, the formatted template combines the resolved server address,
        /// database, timeout and the domain-qualified user name. It is then re-parsed so the
        /// password can be set through the builder. Every other mode builds a plain SQL login. Both
        /// paths end by adding the advanced settings.
        /// </summary>
        private string ConnectionStringDirect(string userName, string domain, string userPassword)
        {
            string connectionString;

            if (IntegratedSecurity)
            {
                connectionString = string.Format(global::k.a(58722), ResolveServerIp(), ResolvedDatabase, Timeout, Kernel.DomainService.GetUserFullName(domain, userName));
                connectionString = InjectAdvancedSettings(connectionString);
                return new SqlConnectionStringBuilder(connectionString) { Password = userPassword }.ToString();
            }

            connectionString = new SqlConnectionStringBuilder
            {
                DataSource = ResolveServerIp(),
                InitialCatalog = ResolvedDatabase,
                UserID = userName,
                Password = userPassword,
                ConnectTimeout = Timeout
            }.ToString();

            return InjectAdvancedSettings(connectionString);
        }

        /// <summary>
        /// Makes sure session credentials exist first, which may prompt the user, and then builds
        /// the Windows-style string from the session user, domain and password.
        /// </summary>
        private string ConnectionStringIntegrated()
        {
            IntegratedSecurityConnectionHandling();

            string connectionString = string.Format(global::k.a(58722), ResolveServerIp(), Database, Timeout, Kernel.DomainService.GetUserFullName(ConnectionDomain, ConnectionUserName));
            connectionString = InjectAdvancedSettings(connectionString);

            return new SqlConnectionStringBuilder(connectionString) { Password = StringUtils.FromSecureString(ConnectionPassword) }.ToString();
        }

        /// <summary>
        /// Called when the account must change its password. A confirmed change clears the flag on
        /// the loaded user, and a cancelled dialog aborts the connection with
        /// UserCancelConnectionException.
        /// </summary>
        private void ProceedToLoginPage(UserEntity user)
        {
            bool validateChangePassword = Kernel.UIService.ShowChangePassword(this.Security, null, user.UserSecurity.ServerUserType == ServerUserType.Custom, false);
            if (validateChangePassword)
                user.UserAccount.UserMustChangePasswordAtNextLogon = false;
            else
                throw new UserCancelConnectionException();
        }

        private string ResolveServerIp()
        {
            string srvToResolve = ResolvedServer;

            if (string.IsNullOrEmpty(srvToResolve) || SqlAzure)
                return this.Server;

            string[] serverResolved = srvToResolve.Split(new[] { global::k.a(15036) }, StringSplitOptions.None);
            string connectionIP = ResolveIp(serverResolved[0]);

            if (string.IsNullOrEmpty(connectionIP))
                return srvToResolve;

            return srvToResolve.Replace(serverResolved[0], connectionIP);
        }

        #endregion

        #region DataSource override overriden functions

        private void IntegratedSecurityProviderPolicy(SqlConnectionStringBuilder csBuilder)
        {
        }

        /// <summary>
        /// Puts the domain-qualified, variable-expanded stored user and the stored password into
        /// the builder. SqlServerConnectionString calls this for Windows mode.
        /// </summary>
        private void IntegratedSecurityConnectionHandling(SqlConnectionStringBuilder csBuilder)
        {
            csBuilder.UserID = DomainManager.GetUserFullName(Domain, VariableManager.ExpandVariables(User));
            csBuilder.Password = Password;
        }

        /// <summary>
        /// Credentials registered through PowerShell for this data source ID take priority and skip
        /// the prompt entirely.
        /// </summary>
        private void OpenCustomSecurityProvider(string userName)
        {
            int retryCount = 3;

            DataSourcePowerShellCredentials credentials = DataSourceManager.FindPowerShellCredentials(ID.ToString());

            if (credentials != null)
            {
                this.ConnectionUserName = credentials.UserName;
                this.ConnectionPassword = credentials.Password;
                return;
            }

            // The user gets at most three tries. The counter drops at the top of each pass, so
            // after the third failed test it reaches 0 and the loop ends with
            // UserCancelConnectionException. Cancel on the failure dialog stops at once, and Abort
            // switches to offline mode through GoOfflineException.
            while (true)
            {
                retryCount -= 1;

                var policy = Kernel.UIService.ShowSQLServerLogin(VariableManager.ExpandVariables(User), this.UserNameEditable, ResolvedDatabase, Domain, this.IntegratedSecurity, false, false, RememberCredentialsVisible && PolicyManager.Policy.ForceLogin == false);

                if (policy.Cancel)
                    throw new UserCancelConnectionException();

                // Remembering writes the entered values into the persisted User and Password and
                // locks the user name. This happens before the credentials are tested, so rejected
                // values are remembered as well.
                if (policy.RememberCredentials)
                {
                    this.User = policy.UserName;
                    this.AlwaysAskForPassword = false;
                    this.Password = policy.Password;
                    this.UserNameEditable = false;
                }

                // The credentials are tested by opening a real SQL connection, unlike
                // LoginToProvider, which checks them against the security sub data source.
                Exception exception = TestSqlCredentialsAndDomain(policy.UserName, policy.Domain, policy.Password);

                if (exception == null)
                {
                    this.ConnectionUserName = policy.UserName;
                    this.ConnectionDomain = policy.Domain;
                    this.ConnectionPassword = StringUtils.ToSecureString(policy.Password);
                    return;
                }

                var result = Kernel.UIService.ShowUnableToConnectToDataSource(this, exception.Message, true);
                if (result == System.Windows.Forms.DialogResult.Cancel)
                {
                    throw new UserCancelConnectionException();
                }
                if (result == System.Windows.Forms.DialogResult.Abort)
                {
                    throw new GoOfflineException();
                }
                if (retryCount <= 0)
                    throw new UserCancelConnectionException();
            }
        }

        /// <summary>
        /// Prompts for credentials and checks them against the application's own user store through
        /// AuthenticateCustom. A failed check loops back to the prompt until three attempts are
        /// used up, then it throws UserCancelConnectionException. A success fills the session
        /// credentials, and if the user chose to remember them, also the persisted ones.
        /// </summary>
        private void LoginToProvider(string userName)
        {
            int retryCount = 3;

            while (true)
            {
                var policy = Kernel.UIService.ShowSQLServerLogin(VariableManager.ExpandVariables(userName), UserNameEditable, ResolvedDatabase, Domain, IntegratedSecurity, false, false, RememberCredentialsVisible && PolicyManager.Policy.ForceLogin == false);
                if (policy.Cancel)
                    throw new UserCancelConnectionException();

                // The count drops only after the prompt was not cancelled, so cancelling never
                // uses up an attempt.
                retryCount -= 1;

                if (!this.AuthenticateCustom(policy.UserName, StringUtils.ToSecureString(policy.Password)))
                {
                    if (retryCount > 0)
                        continue;

                    throw new UserCancelConnectionException();
                }

                if (policy.RememberCredentials)
                {
                    User = policy.UserName;
                    AlwaysAskForPassword = false;
                    Password = policy.Password;
                    UserNameEditable = false;
                }

                this.ConnectionUserName = policy.UserName;
                this.ConnectionPassword = StringUtils.ToSecureString(policy.Password);
                this.ConnectionDomain = policy.Domain;
                return;
            }
        }

        private void IntegratedSecurityDbConnectionHandling(Dictionary<string, int> collectionsQueryCountCache)
        {
        }

        /// <summary>
        /// Returns null if a connection built from these credentials opens, and the logged
        /// exception otherwise. The State check is needed because CreateDbConnection may return a
        /// connection that is already open when resilient handling is on.
        /// </summary>
        private Exception TestSqlCredentialsAndDomain(string userName, string domain, string password)
        {
            try
            {
                using (var connection = CreateDbConnection(ConnectionStringDirect(userName, domain, password)))
                {
                    if (connection.State == ConnectionState.Closed)
                        connection.Open();
                    return null;
                }
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex, false);
                return ex;
            }
        }

        #endregion

        /// <summary>
        /// Defaults for new instances: fixed connect and command timeouts, no forced connection
        /// string, the remember-credentials option visible, and Custom login mode.
        /// </summary>
        public SQLServerConnectionDataSource()
        {
            Timeout = global::l.c(1187);
            CommandTimeout = global::l.c(1217);
            SafeForceConnectionString = string.Empty;
            RememberCredentialsVisible = true;
            LoginMode = SqlServerLoginMode.Custom;
        }

        public SQLServerConnectionDataSource(bool sqlAzure) : this()
        {
            SqlAzure = sqlAzure;
        }

        public override bool AllowDataSourceSettingsHistory => true;

        [XmlIgnore]
        public SecureString AuthenticationPassword { get; set; }

        public string AzureApplicationID { get; set; }

        public bool AzureForceAlwaysPromptBehavior { get; set; }

        public AzureInteractiveMode AzureInteractiveMode { get; set; }

        public string AzureRedirectUri { get; set; }

        /// <summary>
        /// A non-empty forced connection string replaces all mode-based building. Default and
        /// Custom use the session credentials, filled or prompted by
        /// IntegratedSecurityConnectionHandling. DBLogin uses the database-login pair without
        /// prompting. Windows and Azure AD password also go through the credential handling, so
        /// this getter can show dialogs and throw UserCancelConnectionException or
        /// GoOfflineException.
        /// </summary>
        public override string ConnectionString
        {
            get
            {
                if (string.IsNullOrEmpty(this.ForceConnectionString) == false)
                    return this.ForceConnectionString;

                switch (this.LoginMode)
                {
                    case SqlServerLoginMode.AzureActiveDirectoryPassword:
                        IntegratedSecurityConnectionHandling();
                        return this.ConnectionStringDatabaseAuthentication();

                    case SqlServerLoginMode.AzureActiveDirectoryIntegrated:
                        return this.ConnectionStringSqlAuthentication();

                    case SqlServerLoginMode.WindowsWithUserName:
                        return this.ConnectionStringDefault();

                    case SqlServerLoginMode.Default:
                    case SqlServerLoginMode.Custom:
                        IntegratedSecurityConnectionHandling();
                        return ConnectionStringDirect(ConnectionUserName, string.Empty, StringUtils.FromSecureString(ConnectionPassword));

                    case SqlServerLoginMode.DBLogin:
                        return ConnectionStringDirect(VariableManager.ExpandVariables(DBLoginUserName), string.Empty, DBLoginPassword);

                    case SqlServerLoginMode.Windows:
                        return ConnectionStringIntegrated();

                    default:
                        return this.ConnectionStringDirect(string.Empty, string.Empty, string.Empty);
                }
            }
        }

        public override DataSourceCategory DataSourceCategory => DataSourceCategory.Database;

        public override DataSourceCategoryDetail DataSourceCategoryDetail => DataSourceCategoryDetail.Database;

        public override DataSourceType DataSourceType => DataSourceType.SQLServer;

        public override DataSourceUsage DataSourceUsage => DataSourceUsage.Standard;

        /// <summary>
        /// The login part of the description is the localized mode name for Windows and Azure AD
        /// integrated. Otherwise it is the session user name when one is set, else the expanded
        /// stored User.
        /// </summary>
        public override string Description
        {
            get
            {
                string loginMode;

                if (this.LoginMode == SqlServerLoginMode.Windows)
                    loginMode = LocalizationManager.GetEnumText(SqlServerLoginMode.Windows);
                else if (this.LoginMode == SqlServerLoginMode.AzureActiveDirectoryIntegrated)
                    loginMode = LocalizationManager.GetEnumText(SqlServerLoginMode.AzureActiveDirectoryIntegrated);
                else if (!string.IsNullOrEmpty(this.ConnectionUserName))
                    loginMode = this.ConnectionUserName;
                else
                    loginMode = VariableManager.ExpandVariables(this.User);

                return (String.Format(MsgResources.SQLServerConnectionDataSourceDescriptionFormat, base.Description, this.ResolvedDatabase, loginMode));
            }
        }

        public string Domain { get; set; }

        /// <summary>
        /// Plain-text view of SafeForceConnectionString. It is XmlIgnore'd so only the encrypted
        /// form is persisted, and setting null or empty clears the stored value instead of
        /// encrypting it.
        /// </summary>
        [XmlIgnore]
        public string ForceConnectionString
        {
            get
            {
                if (string.IsNullOrEmpty(SafeForceConnectionString))
                {
                    return string.Empty;
                }

                return EncryptionManager.DecryptBasic(SafeForceConnectionString, SecureWord());
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    SafeForceConnectionString = string.Empty;
                    return;
                }

                SafeForceConnectionString = EncryptionManager.EncryptBasic(value, SecureWord());
            }
        }

        /// <summary>
        /// Setting true switches the mode to Windows. Setting false does nothing and does not leave
        /// Windows mode, which lets deserialization skip a false value without overriding
        /// LoginMode.
        /// </summary>
        public bool IntegratedSecurity
        {
            get { return loginMode == SqlServerLoginMode.Windows; }
            set
            {
                if (value == false) return;
                loginMode = SqlServerLoginMode.Windows;
            }
        }

        public override bool IsAdvancedDataSource => true;

        public override bool IsIndexRebuildSupported => true;

        /// <summary>
        /// Supported only when the database schema version reaches a fixed threshold.
        /// </summary>
        public override bool IsOriginalRepositoryIDSupported => Upgrader.DatabaseVersion >= global::l.c(1979);

        [XmlIgnore]
        public bool IsRDMSMode { get; set; }

        [DefaultValue(SqlServerLoginMode.Custom)]
        public SqlServerLoginMode LoginMode
        {
            get => loginMode;
            set => loginMode = value;
        }

        /// <summary>
        /// Decrypts SafePassword on read and encrypts on write with the key from SecureWord. An
        /// empty stored value reads as empty, and assigning empty clears it.
        /// </summary>
        [XmlIgnore]
        public string Password
        {
            get
            {
                if (string.IsNullOrEmpty(SafePassword))
                {
                    return string.Empty;
                }

                return EncryptionManager.DecryptBasic(SafePassword, SecureWord());
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    SafePassword = string.Empty;
                    return;
                }

                SafePassword = EncryptionManager.EncryptBasic(value, SecureWord());
            }
        }

        [XmlIgnore]
        public bool RememberCredentialsVisible { get; set; }

        /// <summary>
        /// Database and server names may contain variables, so connection building reads these
        /// expanded forms rather than the raw properties.
        /// </summary>
        public string ResolvedDatabase => VariableManager.ExpandVariables(Database);

        public string ResolvedServer
        {
            get
            {
                return VariableManager.ExpandVariables(this.Server);
            }
        }

        [DefaultValue("")]
        public string SafeForceConnectionString { get; set; }

        public string SafePassword { get; set; }

        public string SchemaInfo { get; set; }

        [XmlIgnore]
        public ISecurityManager SecurityManagerOverride { get; private set; }

        public string Server { get; set; }

        public override ServerType ServerType => ServerType.Database;

        public bool SqlAzure { get; set; }

        /// <summary>
        /// Builds a connection string from stored settings only, without prompting and without the
        /// session credentials that ConnectionString uses. Custom and Azure AD password take the
        /// stored User and Password, DBLogin takes the database-login pair, and Windows sets
        /// IntegratedSecurity and adds the stored domain user. Azure server names are normalized
        /// after the switch, so the rule applies to every mode.
        /// </summary>
        public string SqlServerConnectionString
        {
            get
            {
                SqlConnectionStringBuilder csBuilder = new SqlConnectionStringBuilder();
                csBuilder.DataSource = StringUtils.NullToEmpty(this.ResolvedServer);
                csBuilder.InitialCatalog = StringUtils.NullToEmpty(this.ResolvedDatabase);
                csBuilder.ConnectTimeout = Timeout;

                SqlServerLoginMode loginMode = this.LoginMode;
                switch (loginMode)
                {
                    case SqlServerLoginMode.Custom:
                        csBuilder.UserID = StringUtils.NullToEmpty(VariableManager.ExpandVariables(User));
                        csBuilder.Password = StringUtils.NullToEmpty(Password);
                        break;
                    case SqlServerLoginMode.Windows:
                        csBuilder.IntegratedSecurity = true;
                        this.IntegratedSecurityConnectionHandling(csBuilder);
                        break;
                    case SqlServerLoginMode.DBLogin:
                        csBuilder.UserID = StringUtils.NullToEmpty(VariableManager.ExpandVariables(DBLoginUserName));
                        csBuilder.Password = StringUtils.NullToEmpty(DBLoginPassword);
                        break;
                    case SqlServerLoginMode.AzureActiveDirectoryPassword:
                        csBuilder.UserID = StringUtils.NullToEmpty(VariableManager.ExpandVariables(User));
                        csBuilder.Authentication = SqlAuthenticationMethod.ActiveDirectoryPassword;
                        csBuilder.Password = StringUtils.NullToEmpty(Password);
                        break;
                    case SqlServerLoginMode.AzureActiveDirectoryIntegrated:
                        csBuilder.Authentication = SqlAuthenticationMethod.ActiveDirectoryIntegrated;
                        break;
                    case SqlServerLoginMode.WindowsWithUserName:
                        IntegratedSecurityProviderPolicy(csBuilder);
                        break;
                }

                if (SqlAzure)
                {
                    csBuilder.DataSource = StringUtils.NullToEmpty(NormalizeAzureServer(csBuilder.DataSource));
                }

                string csBuilderString = csBuilder.ToString();
                return InjectAdvancedSettings(csBuilderString);
            }
        }

        /// <summary>
        /// Prefix put in front of table names in generated SQL, as in ResetConnectionHistorySQL.
        /// </summary>
        public override string SQLTablePrefix => global::k.a(58672);

        public override bool SupportDatabaseDiagnostic => true;

        public override bool SupportDataSourceInfoHtml => true;

        public override bool SupportDynamicRootCreation => false;

        public override bool SupportIntelligentCaching => true;

        public override bool SupportLastUsageLogs => true;

        public override bool SupportMultiVaultSearch => true;

        public override bool SupportPackDataSource => true;

        public override bool SupportPingOnline => true;

        public override bool SupportResetConnectionHistorySQL => true;

        public override bool SupportRoamingSettings => true;

        public override bool SupportTimeBasedAccess => true;

        public override string SvgName => SvgNames.SQLServer;

        public int Timeout { get; set; }

        public override string TypeName => SqlAzure ? BusinessResources.DataSourceType_SQLAzure : BusinessResources.DataSourceType_SQLServer;

        /// <summary>
        /// Same pattern as IntegratedSecurity: assigning true selects DBLogin mode and assigning
        /// false is ignored.
        /// </summary>
        public override bool UseDBLogin { get => this.loginMode == SqlServerLoginMode.DBLogin; set { if (value == false) return; this.loginMode = SqlServerLoginMode.DBLogin; } }

        public string User { get; set; }

        [DefaultValue(false)]
        public bool UserNameEditable { get; set; }

        internal override string RepositoryFilterCondition => global::k.a(58827);

        protected override bool SupportAttachmentCount => true;

        protected override bool SupportHandbookCount => true;

        protected override bool SupportTodoOpenCount => true;

        public static string TestConnection(string connectionString)
        {
            try
            {
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    con.Open();
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public void ApplyCreateDatabaseSettings(CreateDatabaseSettings settings, string connectionString)
        {
            if (settings == null)
                return;

            var root = GetInitialConnectionRoot(connectionString);
            if (root == null)
            {
                root = Connection.CreateRoot();
            }

            if (settings.IsLockedDownByDefault)
            {
                root.Security.RoleOverride = SecurityRoleOverride.NoLockdown;
                this.SecurityProvider = new NoSecurityProvider();
                this.SaveConnection(root);
            }

            var dsSetting = this.GetDataSourceSettings(connectionString);

            // These flags only move away from the loaded defaults. AllowSubConnection is forced to
            // False when not allowed but never set to True, and the pwned check is set only when
            // enabled.
            if (!settings.AllowSubConnection)
                dsSetting.AllowSubConnection = DefaultBoolean.False;

            dsSetting.AllowVirtualGroups = settings.AllowVirtualGroups;
            dsSetting.AllowLocalPasswordTemplates = settings.AllowLocalPasswordTemplates;
            dsSetting.AllowLocalTemplates = settings.AllowLocalTemplates;
            dsSetting.IsLockedDownByDefault = settings.IsLockedDownByDefault;
            dsSetting.UseLegacySecurity = settings.UseLegacySecurity;

            if (settings.EnablePwnedCheckByDefault)
            {
                dsSetting.PasswordPwnedUsage = PasswordPwnedUsage.UseUseDefaultForDataSource;
            }

            SaveDataSourceSettings(dsSetting, connectionString);
        }

        /// <summary>
        /// In DBLogin mode with security support, credentials are prepared, which may prompt, and
        /// then validated against the user store. Otherwise the base authentication runs. After
        /// either path, a must-change-password flag forces the change dialog. The offline hash and
        /// user name are refreshed from the session credentials even when validation failed.
        /// </summary>
        public override bool Authenticate()
        {
            bool valid = false;
            UserEntity user = null;
            SQLServerSecuritySubDataSource securitySubDataSource = null;

            if (this.LoginMode == SqlServerLoginMode.DBLogin && this.Security.IsSupported)
            {
                PrepareCustomCredentials();

                valid = this.AuthenticateCustom(this.ConnectionUserName, this.ConnectionPassword);
                securitySubDataSource = (SQLServerSecuritySubDataSource)this.Security;
                user = this.Security.GetUser();

                // A stored password hash in a format other than the current default is rewritten
                // in the default format with the just-validated password. A failure there is
                // logged and rolled back, and the login result stays the same.
                if (valid && user != null && user.UserAccount.PasswordFormat != securitySubDataSource.DefaultUserEntityPasswordFormat)
                {
                    using (var connection = CreateDbConnection())
                    {
                        IDbTransaction transaction = null;

                        try
                        {
                            this.OpenConnection(connection);
                            transaction = connection.BeginTransaction();
                            securitySubDataSource.SavePassword(user, StringUtils.FromSecureString(this.ConnectionPassword), transaction);
                            transaction.Commit();
                        }
                        catch (Exception ex)
                        {
                            LogManager.LogDebug(ex, false);

                            if (transaction != null)
                                this.Rollback(transaction);
                        }
                    }
                }
            }
            else
            {
                valid = base.Authenticate();
                user = this.Security.GetUser();
            }

            if (valid && user != null && user.UserAccount.UserMustChangePasswordAtNextLogon)
            {
                this.ProceedToLoginPage(user);
            }

            OfflineEngine.OfflineHash = EncryptionManager.CreateHash(StringUtils.FromSecureString(this.ConnectionPassword));
            OfflineEngine.OfflineUserName = this.ConnectionUserName;

            return valid;
        }

        /// <summary>
        /// Validates the provided username/password with the current security subdatasource.
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public bool AuthenticateCustom(string username, SecureString password)
        {
            // Returns false when the user has no login data or when the security sub data source
            // is not the SQL Server one. Only then is the password checked.
            var userinLoginData = this.Security.GetUserLoginData(username);

            if (userinLoginData == null)
                return false;

            var securitySubDataSource = this.Security as SQLServerSecuritySubDataSource;

            if (securitySubDataSource == null)
                return false;

            return securitySubDataSource.ValidateUserPassword(userinLoginData, password);
        }

        public override void BeforeUpgrade(bool silent)
        {
            MigrateBeforeUpgrade();
        }

        public override void ClearCredentials()
        {
            base.ClearCredentials();

            this.User = string.Empty;
            this.Domain = string.Empty;
            this.Password = string.Empty;
        }

        /// <summary>
        /// With resilient handling disabled, the new connection is returned unopened. Otherwise the
        /// returned connection is already open, so callers go through OpenConnection or check
        /// State. Up to three attempts are made. Before each retry the thread sleeps and the delay
        /// grows by a fixed factor. The second attempt cuts ConnectTimeout to a third, but not
        /// below ConnectRetryInterval, and the third keeps that value: a 30-second timeout becomes
        /// 10 seconds. Non-transient errors are rethrown, and three transient failures return null.
        /// </summary>
        public override IDbConnection CreateDbConnection(string connectionString)
        {
            if (OptionManager.Options.DisableResilientDatabaseConnectionHandling)
                return new SqlConnection(connectionString);

            var scsb = new SqlConnectionStringBuilder(connectionString) { ConnectRetryCount = 2, ConnectRetryInterval = global::l.c(33) };
            List<int> transientErrorNumbers = null;
            int delay = global::l.c(28);

            for (int retry = 1; retry <= 3; retry++)
            {
                try
                {
                    if (retry > 1)
                    {
                        ProfileManager.LogDebug(string.Format(global::k.a(58820), retry, 3), ProfilerLevel.Verbose);
                        System.Threading.Thread.Sleep(global::l.c(1296) * delay);
                        delay = Convert.ToInt32(delay * global::l.f(4));

                        if (retry == 2)
                        {
                            scsb.ConnectTimeout /= 3;

                            if (scsb.ConnectTimeout < scsb.ConnectRetryInterval)
                                scsb.ConnectTimeout = scsb.ConnectRetryInterval;
                        }
                    }

                    SqlConnection conn = new SqlConnection(scsb.ToString());
                    conn.Open();
                    return conn;
                }
                catch (Exception ex)
                {
                    if (transientErrorNumbers == null)
                    {
                        transientErrorNumbers = TRANSIENT_ERROR_NUMBERS.ToList();
                    }

                    // IsTransient removes each number it matches, so the same error number counts
                    // as transient only once per call. If it repeats on a later attempt, the
                    // exception is rethrown.
                    if (!IsTransient(transientErrorNumbers, ex))
                    {
                        throw;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Databases below a fixed schema version keep MD5 password hashes, and newer ones use
        /// PBKDF2. Authenticate relies on this value to decide whether a stored hash needs
        /// rewriting.
        /// </summary>
        public override void DatabaseVersionInit(int dbVersion)
        {
            ((SQLServerSecuritySubDataSource)this.Security).DefaultUserEntityPasswordFormat =
                (dbVersion < global::l.c(1806) ? UserEntityPasswordFormat.Md5 : UserEntityPasswordFormat.PBKDF2);
        }

        /// <summary>
        /// Removes the stored encrypted password and makes every future connection prompt for one.
        /// </summary>
        public override void DisableDataSourcePassword()
        {
            base.DisableDataSourcePassword();

            this.SafePassword = string.Empty;
            this.AlwaysAskForPassword = true;
        }

        /// <summary>
        /// A commandTimeout of -1 keeps the command's existing timeout.
        /// </summary>
        public Task<int> ExecuteNonQueryAsync(string sql, IDbConnection dbConnection, IDbDataParameter[] parameters, int commandTimeout = -1)
        {
            using (var cmd = (SqlCommand)this.CreateDbCommand(sql, dbConnection))
            {
                AddParameters(cmd, parameters);

                if (commandTimeout != -1)
                {
                    cmd.CommandTimeout = commandTimeout;
                }

                PrepareDbCommand(cmd);

                return cmd.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// SQL and socket-level failures are rethrown as TryGoOfflineException with the same
        /// message, so callers can offer offline mode. Other exceptions pass through unchanged.
        /// </summary>
        public override T ExecuteScalar<T>(string sql, IDbDataParameter[] parameters)
        {
            try
            {
                return base.ExecuteScalar<T>(sql, parameters);
            }
            catch (Exception ex) when (ex is SqlException || ex.IsExceptionOfType(typeof(System.Net.Sockets.SocketException)))
            {
                throw new TryGoOfflineException(ex.Message);
            }
        }

        /// <summary>
        /// Two known failure texts are mapped to specific messages. A type-load failure gets the
        /// native-client message with the original text appended, and an ArgumentNullException text
        /// in the base message gets the Azure AD authentication message.
        /// </summary>
        public override string GetConnectionErrorMessage(Exception exception, bool includeGenericMessage = true)
        {
            if (exception.Message.Contains("Cannot load type"))
            {
                return MsgResources.UnableToConnectToTheServerNativeClientNotInstalled + exception.Message;
            }

            string msg = base.GetConnectionErrorMessage(exception, includeGenericMessage);

            if (msg != null && msg.Contains("ArgumentNullException=Value cannot be null."))
            {
                return MsgResources.AzureActiveDirectoryAuthenticationWithSqlServerFailed;
            }

            return msg;
        }

        /// <summary>
        /// Reads the SettingsXml column from the table named by CacheFieldName using the given
        /// connection string, and lets ProcessDataSourceSettings turn the rows into a settings
        /// object.
        /// </summary>
        public DataSourceSettings GetDataSourceSettings(string connectionString)
        {
            string sql = $@"select SettingsXml from {CacheFieldName} where 1 = 1";
            DataTable dataTable = GetData(sql, null, connectionString);
            return ProcessDataSourceSettings(dataTable);
        }

        public override string GetErrorMessageInformation()
        {
            return "DatabaseVersion: " + Upgrader.DatabaseVersion.ToString();
        }

        public override string GetSchemaXml()
        {
            IDbDataParameter[] prms;
            string schema;

            string tablenames = SqlClientUtils.GetDataSet(global::k.a(58432), this.ConnectionString, null).Tables[0].AsEnumerable().Select(r => r[0].ToString()).Aggregate((first, second) => first + "," + second);
            prms = new IDbDataParameter[]{
                new SqlParameter {
                    ParameterName = "@RDMVersion", Value = SystemManager.AssemblyVersion
                }
            };

            schema = SqlClientUtils.ExecuteScalar<string>(string.Format(global::k.a(59174), tablenames), this.ConnectionString, prms);
            if (!string.IsNullOrEmpty(this.SchemaInfo) && schema != null && schema.StartsWith("<Schema>"))
                schema = schema.Insert(global::l.c(31), this.SchemaInfo);

            return schema;
        }

        /// <summary>
        /// Indices come from PrepareIndexRebuild, which must run first. Negative indices, indices
        /// past the end, or a missing command list return false. The command runs asynchronously
        /// while the UI thread keeps pumping messages between short sleeps until it completes.
        /// Exceptions are only logged.
        /// </summary>
        public override bool IndexRebuild(int index)
        {
            if (index < 0)
                return false;

            if (ArrayUtils.IsNullOrEmpty((Array)indexes))
                return false;

            if (index >= indexes.Length)
                return false;

            try
            {
                using (IDbConnection database = this.CreateDbConnection())
                {
                    this.OpenConnection(database);

                    Task<int> task = this.ExecuteNonQueryAsync(this.indexes[index], database, null);

                    while (!task.IsCompleted)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        System.Threading.Thread.Sleep(global::l.c(1257));
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex, false);
                return true;
            }

            return true;
        }

        /// <summary>
        /// After the base migration, a data source still in Online mode is moved to
        /// ValidateOnConnect.
        /// </summary>
        public override void Migrate()
        {
            base.Migrate();

            if (OfflineMode == OfflineMode.Online)
            {
                OfflineMode = OfflineMode.ValidateOnConnect;
            }
        }

        /// <summary>
        /// If the base class already marked the cache dirty, nothing more is checked. A non-SQL
        /// original leaves the flag as it is. Otherwise the flag is set first and cleared only when
        /// every field check below falls through without returning, so an early return keeps the
        /// cache marked dirty.
        /// </summary>
        public override void OfflineCacheDirty(BaseConnectionDataSource original)
        {
            base.OfflineCacheDirty(original);

            if (IsOfflineCacheDirty) return;

            SQLServerConnectionDataSource dataSource = original as SQLServerConnectionDataSource;

            if (dataSource == null) return;

            IsOfflineCacheDirty = true;

            if (OriginalCompare(dataSource.ResolvedDatabase, this.ResolvedDatabase)) return;
            if (dataSource.LoginMode != this.LoginMode) return;
            if (OriginalCompare(dataSource.SafePassword, this.SafePassword)) return;
            if (OriginalCompare(dataSource.ResolvedServer, this.ResolvedServer)) return;
            if (OriginalCompare(dataSource.User, this.User)) return;
            if (OriginalCompare(dataSource.ConnectionPassword, this.ConnectionPassword)) return;
            if (OriginalCompare(dataSource.ConnectionUserName, this.ConnectionUserName)) return;
            if (dataSource.UserNameEditable != this.UserNameEditable) return;
            if (OriginalCompare(dataSource.AzureApplicationID, this.AzureApplicationID)) return;
            if (OriginalCompare(dataSource.AzureRedirectUri, this.AzureRedirectUri)) return;

            IsOfflineCacheDirty = false;
        }

        /// <summary>
        /// Null connections, non-SqlConnection instances and connections that are not closed are
        /// left untouched. A UserCancelConnectionException raised while opening is rethrown
        /// unchanged.
        /// </summary>
        public override void OpenConnection(IDbConnection dbConnection)
        {
            if (dbConnection == null) return;

            if (!(dbConnection is SqlConnection sqlConnection)) return;

            if (dbConnection.State != ConnectionState.Closed) return;

            try
            {
                sqlConnection.Open();
            }
            catch (Exception ex)
            {
                if (ErrorManager.IsException<UserCancelConnectionException>(ex))
                    throw;

                if (ErrorManager.IsSqlConnectionTypeException(ex))
                    sqlConnection.Open();

                throw;
            }
        }

        /// <summary>
        /// An empty server means offline. PingOnlineMethod.None and LocalDB servers count as online
        /// without a network check. The host is the part before any ':' and before any '\'. The
        /// text after '\' is parsed as a port, falling back to the default port, so "db01\1500"
        /// pings db01 on 1500 while "db01\SQLEXPRESS" uses the default. One TCP or ICMP packet is
        /// sent, and any exception is logged and reported as offline.
        /// </summary>
        public override bool PingOnline()
        {
            bool online;

            try
            {
                if (string.IsNullOrEmpty(this.ResolvedServer))
                {
                    return false;
                }

                if (PingOnlineMethod == PingOnlineMethod.None || ResolvedServer.ToLower().Contains(@"(localdb)"))
                {
                    return true;
                }

                string serverName = ResolvedServer.Split(':')[0].Trim();
                int port = global::l.c(1428);

                if (serverName.Contains(@"\"))
                {
                    string[] serverNameExtract = serverName.Split('\\');

                    serverName = serverNameExtract[0].Trim();

                    if (serverNameExtract.Length > 1)
                    {
                        port = StringUtils.ToInt(serverNameExtract[1], global::l.c(1428));
                    }
                }

                online = PingManager.IsOnline(new IsOnlineParameter(serverName)
                {
                    Method = (PingOnlineMethod == PingOnlineMethod.TCP ? PingConnectionMethod.TCP : PingConnectionMethod.ICMP),
                    Port = port,
                    PacketCount = 1
                });
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                online = false;
            }

            return online;
        }

        /// <summary>
        /// Returns display names and stores the matching commands in indexes at the same positions.
        /// A fixed first entry is always present, and the rows from the query add name (column 0)
        /// and command (column 1) pairs. A read error is logged and keeps the rows read so far.
        /// </summary>
        public override string[] PrepareIndexRebuild()
        {
            List<string> indexNames = new List<string>();
            List<String> indexCommands = new List<string>();

            indexNames.Add(global::k.a(51163));
            indexCommands.Add(global::k.a(51177));

            using (IDbConnection dbConnection = CreateDbConnection())
            {
                this.OpenConnection(dbConnection);

                using (IDataReader reader = ExecuteReader(global::k.a(51188), dbConnection, null))
                {
                    try
                    {
                        while (reader.Read())
                        {
                            indexNames.Add(DataReaderUtils.ReadString(reader, 0));
                            indexCommands.Add(DataReaderUtils.ReadString(reader, 1));
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.LogDebug(ex, false);
                    }
                }
            }

            this.indexes = indexCommands.ToArray();

            return indexNames.ToArray();
        }

        /// <summary>
        /// Rows whose attachment cannot be decrypted or re-encrypted are logged and skipped. The
        /// callback returns false before adding parameters, so a skipped row takes no batch slot.
        /// Parameter names carry the batch index i, which keeps them unique within one batched
        /// statement.
        /// </summary>
        public void ReEncryptAttachments(byte[] oldKey, byte[] newKey)
        {
            ReEncrypt(global::k.a(80764), (r, i, builder, list) =>
            {
                int idOrdinal = r.GetOrdinal(global::k.a(1986));
                int fileOrdinal = r.GetOrdinal(global::k.a(76268));
                var attachmentsId = r.GetGuid(idOrdinal);
                var encryptedAttachment = AdvancedEncryptionManager.AdvancedEncrypt(AdvancedEncryptionManager.AdvancedDecrypt(r.GetValue(fileOrdinal) as byte[], oldKey), newKey);
                if (ArrayUtils.IsNullOrEmpty((Array)encryptedAttachment))
                {
                    LogManager.LogInfo("Unable to decrypt or encrypt attachment for Id : " + attachmentsId.ToString());
                    return false;
                }

                list.Add(this.CreateParameter(string.Format(global::k.a(76197), i), encryptedAttachment));
                list.Add(this.CreateParameter(string.Format(global::k.a(76211), i), attachmentsId));
                builder.AppendLine(string.Format(global::k.a(75852), i));
                return true;
            }, global::l.c(1257));
        }

        /// <summary>
        /// Re-encrypts PAM secrets on the connections side first and then on the passwords side.
        /// Each step checks on its own whether it applies.
        /// </summary>
        public void ReEncryptPamPasswords(byte[] oldKey, byte[] newKey)
        {
            ReEncryptConnectionsPamPasswords(oldKey, newKey);
            ReEncryptPasswordsPamPasswords(oldKey, newKey);
        }

        /// <summary>
        /// Each token's blob is deserialized, and only its SafeSessionKey is converted from hex,
        /// re-encrypted under the new key and stored back as hex. The serialized token is then
        /// written with its date and id. Tokens that cannot be deserialized are logged and skipped.
        /// </summary>
        public void ReEncryptTokens(byte[] oldKey, byte[] newKey)
        {
            ReEncrypt(global::k.a(80854), (r, i, builder, list) =>
            {
                int idOrdinal = r.GetOrdinal(global::k.a(75823));
                int dateOrdinal = r.GetOrdinal(global::k.a(2096));
                int blobOrdinal = r.GetOrdinal(global::k.a(75814));
                var id = r.GetString(idOrdinal);
                var dateTime = r.GetDateTime(dateOrdinal);
                var tokenInfo = SerializationUtils.LoadObjectFromString<RDMOTokenInfoEntity>(r.GetString(blobOrdinal), false);
                if (tokenInfo == null)
                {
                    LogManager.LogInfo(global::k.a(75836) + id);
                    return false;
                }

                var encryptedSessionKey = AdvancedEncryptionManager.AdvancedEncrypt(AdvancedEncryptionManager.AdvancedDecrypt(StringUtils.HexStringToByteArray(tokenInfo.SafeSessionKey), oldKey), newKey);
                tokenInfo.SafeSessionKey = StringUtils.ByteArrayToHexString(encryptedSessionKey);
                string serializedToken = SerializationUtils.SaveObjectToString(tokenInfo);

                list.Add(this.CreateParameter(string.Format(global::k.a(76574), i), serializedToken));
                list.Add(this.CreateParameter(string.Format(global::k.a(76559), i), dateTime));
                list.Add(this.CreateParameter(string.Format(global::k.a(76560), i), id));
                builder.AppendLine(string.Format(global::k.a(76025), i));
                return true;
            }, global::l.c(1257));
        }

        /// <summary>
        /// Clearing Version on every history row presumably makes later version-based reads treat
        /// the history as not yet synchronized. The reset is logged before the update runs.
        /// </summary>
        public override void ResetConnectionHistorySQL()
        {
            LogManager.LogConnectionHistoryVersionReset();
            this.ExecuteNonQuery($"UPDATE [{this.SQLTablePrefix + "ConnectionHistory"}] SET [Version] = NULL;");
        }

        public void SetSecurityManagerOverride(ISecurityManager securityManager)
        {
            this.SecurityManagerOverride = securityManager;
        }

        /// <summary>
        /// Azure application ID and redirect URI are written only in Azure mode and only when
        /// non-empty.
        /// </summary>
        public virtual bool ShouldSerializeAzureApplicationID()
        {
            return this.LoginMode == SqlServerLoginMode.Azure ? string.IsNullOrEmpty(this.AzureApplicationID) == false : false;
        }

        public virtual bool ShouldSerializeAzureRedirectUri()
        {
            return this.LoginMode == SqlServerLoginMode.Azure ? string.IsNullOrEmpty(this.AzureRedirectUri) == false : false;
        }

        /// <summary>
        /// The database-login fields are written only when the base class allows it and the mode is
        /// DBLogin.
        /// </summary>
        public override bool ShouldSerializeDBLoginUserName()
        {
            return base.ShouldSerializeDBLoginUserName() ? this.loginMode == SqlServerLoginMode.DBLogin : false;
        }

        public bool ShouldSerializeIntegratedSecurity()
        {
            return this.IntegratedSecurity;
        }

        public override bool ShouldSerializeSafeDBLoginPassword()
        {
            return base.ShouldSerializeDBLoginUserName() ? this.loginMode == SqlServerLoginMode.DBLogin : false;
        }

        /// <summary>
        /// Written only when true and the mode is not Windows.
        /// </summary>
        public bool ShouldSerializeUserNameEditable()
        {
            return this.UserNameEditable ? this.IntegratedSecurity == false : false;
        }

        /// <summary>
        /// Reads table name and row count pairs and returns true only if every count is non-zero. A
        /// row that fails to read, including a duplicate table name rejected by Dictionary.Add, is
        /// logged and skipped without changing the result. For example, counts 5, 3 and 0 give
        /// false.
        /// </summary>
        public override bool ValidateDatabase(Action<string> logInfo)
        {
            Dictionary<string, int> collectionsQueryCountCache = new Dictionary<string, int>();
            int count = 0;
            bool isTableActive = true;

            using (IDbConnection dbConnection = this.CreateDbConnection())
            {
                this.OpenConnection(dbConnection);
                using (var reader = this.ExecuteReader(global::k.a(80637), dbConnection, null))
                {
                    while (reader.Read())
                    {
                        try
                        {
                            var tableName = DataReaderUtils.ReadString(reader, 0);

                            count = DataReaderUtils.ReadInt(reader, 1, 0);
                            collectionsQueryCountCache.Add(tableName, count);
                            isTableActive &= (count != 0);
                        }
                        catch (Exception ex)
                        {
                            LogManager.LogSilentError("ValidateDatabase_TablesAndRows !!");
                            LogManager.LogSilentError(ex);
                        }
                    }
                }
            }

            if (isTableActive)
                return isTableActive;

            this.IntegratedSecurityDbConnectionHandling(collectionsQueryCountCache);
            return isTableActive;
        }

        protected internal IDbDataParameter CreateParameter(string parameterName, SqlDbType dbType, object value)
        {
            return new SqlParameter(parameterName, dbType) { Value = value };
        }

        protected internal IDbDataParameter CreateParameter(string parameterName, SqlDbType dbType, object value, int size)
        {
            return new SqlParameter(parameterName, dbType, size) { Value = value };
        }

        /// <summary>
        /// Factory overrides that give the base class the SQL Server implementations of each sub
        /// data source, adapter and parameter type.
        /// </summary>
        protected override AttachmentSubDataSource CreateAttachmentSubDataSource()
        {
            return new SQLServerAttachmentSubDataSource();
        }

        protected override IDbDataAdapter CreateDbDataAdapter(IDbCommand dbCommand)
        {
            return new SqlDataAdapter() { SelectCommand = dbCommand as SqlCommand };
        }

        protected override HandbookSubDataSource CreateHandbookSubDataSource()
        {
            return new SQLServerHandbookSubDataSource();
        }

        protected override InformationSubDataSource CreateInformationSubDataSource()
        {
            return new SQLServerInformationSubDataSource();
        }

        protected override LogSubDataSource CreateLogSubDataSource()
        {
            return new SQLServerLogSubDataSource();
        }

        protected override IDbDataParameter CreateParameter()
        {
            return new SqlParameter();
        }

        protected override SecuritySubDataSource CreateSecuritySubDataSource()
        {
            return new SQLServerSecuritySubDataSource();
        }

        protected override StateSubDataSource CreateStateSubDataSource()
        {
            return new SQLServerStateSubDataSource();
        }

        protected override TodoSubDataSource CreateTodoSubDataSource()
        {
            return new SQLServerTodoSubDataSource();
        }

        /// <summary>
        /// Outside Azure, the Azure login mode is not ready to query. An Azure data source is
        /// always considered ready.
        /// </summary>
        protected override bool IsReadyToQueryDatabase()
        {
            if (!this.SqlAzure)
                return this.LoginMode != SqlServerLoginMode.Azure;

            return true;
        }

        /// <summary>
        /// Trims the name and adds the fixed prefix and suffix only if they are missing, so
        /// normalizing an already normalized name changes nothing. Null or empty input is returned
        /// as is.
        /// </summary>
        private static string NormalizeAzureServer(string server)
        {
            if (String.IsNullOrEmpty(server))
                return server;

            server = server.Trim();

            if (!server.StartsWith(global::k.a(81048)))
                server = global::k.a(81048) + server;

            if (!server.EndsWith(global::k.a(81043)))
                server += global::k.a(81043);

            return server;
        }

        /// <summary>
        /// Key used for both encrypting and decrypting Password and ForceConnectionString. Both
        /// directions must use the same value for stored secrets to be readable.
        /// </summary>
        private static string SecureWord()
        {
            return global::k.a(81069);
        }

        #region Pass 1 Migrations

        /// <summary>
        /// Moves one secret from the old key to the new one by decrypting with oldKey and
        /// encrypting the result with newKey.
        /// </summary>
        string Encrypt(string value, byte[] oldKey, byte[] newKey)
        {
            return AdvancedEncryptionManager.AdvancedEncrypt(
                    AdvancedEncryptionManager.AdvancedDecrypt(value, oldKey),
                    newKey
                   );
        }

        /// <summary>
        /// Maps one settings row to an AppSettingEntity. Encrypt defaults to false when the field
        /// is missing, and a null row gives null.
        /// </summary>
        AppSettingEntity AppSetting(DataRow row)
        {
            if (row != null)
            {
                return new AppSettingEntity
                {
                    Name = DataRowHelper.GetStringField(row, global::k.a(8642)),
                    Value = DataRowHelper.GetStringField(row, global::k.a(2110)),
                    Encrypt = DataRowHelper.GetBoolField(row, global::k.a(2104), false),
                    CreationDate = DataRowHelper.GetDateTimeField(row, global::k.a(2096)),
                    CreatedByLoggedUserName = DataRowHelper.GetStringField(row, global::k.a(2243)),
                    CreatedByUserName = DataRowHelper.GetStringField(row, global::k.a(2283)),
                    ModifiedDate = DataRowHelper.GetDateTimeField(row, global::k.a(2297)),
                    ModifiedLoggedUserName = DataRowHelper.GetStringField(row, global::k.a(2188)),
                    ModifiedUserName = DataRowHelper.GetStringField(row, global::k.a(2197)),
                };
            }
            return null;
        }

        /// <summary>
        /// Iterates from the last row down so that when Delete removes a newly added row outright,
        /// the remaining indices stay valid. Tables without the name column are left unchanged.
        /// </summary>
        static void DeleteKnownProcedureRows(DataTable dt)
        {
            if (dt == null || !dt.Columns.Contains(global::k.a(81735)))
                return;

            for (int i = dt.Rows.Count - 1; i >= 0; i--)
            {
                DataRow dr = dt.Rows[i];

                string procedureName = (string)dr[global::k.a(81735)];

                if (procedureName == null)
                    continue;

                if (procedureName == global::k.a(81753) || procedureName == global::k.a(81746) ||
                    procedureName == global::k.a(81771) || procedureName == global::k.a(81765))
                {
                    dr.Delete();
                }
            }
        }

        /// <summary>
        /// Runs before a schema upgrade. If reading the source rows fails, it logs and returns, and
        /// an empty result does nothing. For each row with a value in the first column, both values
        /// get the same text substitution, and one of two statements runs depending on whether a
        /// third column is null. A failure on one row is logged and the next row is processed.
        /// </summary>
        void MigrateBeforeUpgrade()
        {
            DataTable dataTable = null;

            try
            {
                dataTable = GetData(global::k.a(81760), null);
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
            }

            if (dataTable == null || dataTable.Rows.Count == 0)
                return;

            foreach (DataRow row in dataTable.Rows)
            {
                try
                {
                    if (row.IsNull(global::k.a(78468)))
                        continue;

                    string first = row[global::k.a(78468)].ToString().Replace(global::k.a(45754), global::k.a(78512));
                    string second = row[global::k.a(44981)].ToString().Replace(global::k.a(45754), global::k.a(78512));

                    if (row.IsNull(global::k.a(44865)))
                        ExecuteNonQuery(string.Format(global::k.a(78488), first, second));
                    else
                        ExecuteNonQuery(string.Format(global::k.a(79181), first, second));
                }
                catch (Exception ex)
                {
                    LogManager.LogSilentError(ex);
                }
            }
        }

        /// <summary>
        /// Reads all rows from sql inside a ReadUncommitted transaction and passes each one to
        /// execFunc. execFunc appends a statement and its parameters and returns true if the row
        /// was added. After i_maxCount accepted rows, the batch runs and the buffers and index
        /// reset, with a final partial batch at the end. With a limit of 100 and 250 accepted rows,
        /// batches of 100, 100 and 50 run. Rows that return false add nothing.
        /// </summary>
        void ReEncrypt(string sql, Func<IDataRecord, int, StringBuilder, List<IDbDataParameter>, bool> execFunc, int i_maxCount = 100)
        {
            if (execFunc == null || string.IsNullOrEmpty(sql))
                return;

            using (IDbConnection dbConnection = CreateDbConnection())
            {
                OpenConnection(dbConnection);

                using (var tran = dbConnection.BeginTransaction(IsolationLevel.ReadUncommitted))
                {
                    using (var cmd = dbConnection.CreateCommand())
                    {
                        cmd.Transaction = tran;
                        cmd.CommandText = sql;
                        cmd.CommandType = CommandType.Text;
                        using (var r = cmd.ExecuteReader())
                        {
                            if (r.Read())
                            {
                                int i = 0;
                                StringBuilder builder = new StringBuilder();
                                List<IDbDataParameter> list = new List<IDbDataParameter>();
                                do
                                {
                                    if (execFunc(r, i, builder, list))
                                    {
                                        if (++i >= i_maxCount)
                                        {
                                            ExecuteNonQuery(builder.ToString(), list.ToArray());

                                            list.Clear();
                                            builder.Clear();

                                            i = 0;
                                        }
                                    }
                                }
                                while (r.Read());

                                if (i > 0)
                                    ExecuteNonQuery(builder.ToString(), list.ToArray());
                            }
                        }

                        tran.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when the probe query returns exactly 1. Any other value leaves the data as it
        /// is.
        /// </summary>
        void ReEncryptConnectionsPamPasswords(byte[] oldKey, byte[] newKey)
        {
            if (SqlClientUtils.ExecuteScalar<int>(global::k.a(79142), null, ConnectionString) != 1)
                return;

            ReEncrypt(
                global::k.a(79042),
                (r, i, builder, list) =>
                {
                    int idOrdinal = r.GetOrdinal(global::k.a(1986));
                    int passwordOrdinal = r.GetOrdinal(global::k.a(76579));
                    int userNameOrdinal = r.GetOrdinal(global::k.a(76593));
                    var id = r.GetGuid(idOrdinal);

                    string encryptedBlob;
                    string encryptedUserName;
                    // A value that cannot be read as a string, such as a database NULL, is treated
                    // as missing. Missing or empty values are written back as null instead of
                    // being re-encrypted, and the row is always included in the batch.
                    try
                    {
                        encryptedBlob = r.GetString(passwordOrdinal);
                    }
                    catch (Exception)
                    {
                        encryptedBlob = null;
                    }
                    try
                    {
                        encryptedUserName = r.GetString(userNameOrdinal);
                    }
                    catch (Exception)
                    {
                        encryptedUserName = null;
                    }

                    string reEncryptedPassword = string.IsNullOrEmpty(encryptedBlob) ? null : Encrypt(encryptedBlob, oldKey, newKey);
                    string reEncryptedUserName = string.IsNullOrEmpty(encryptedUserName) ? null : Encrypt(encryptedUserName, oldKey, newKey);

                    list.Add(this.CreateParameter(string.Format(global::k.a(76211), i), id));
                    list.Add(this.CreateParameter(string.Format(global::k.a(76739), i), reEncryptedPassword));
                    list.Add(this.CreateParameter(string.Format(global::k.a(76446), i), reEncryptedUserName));
                    builder.AppendLine(string.Format(global::k.a(76781), i));
                    return true;
                }, global::l.c(1257));
        }

        /// <summary>
        /// Same probe-then-batch pattern as the connections side, but only the password column is
        /// re-encrypted.
        /// </summary>
        void ReEncryptPasswordsPamPasswords(byte[] oldKey, byte[] newKey)
        {
            if (SqlClientUtils.ExecuteScalar<int>(global::k.a(79833), null, ConnectionString) != 1)
                return;

            ReEncrypt(
                global::k.a(79600),
                (r, i, builder, list) =>
                {
                    int idOrdinal = r.GetOrdinal(global::k.a(1986));
                    int passwordOrdinal = r.GetOrdinal(global::k.a(76579));
                    var id = r.GetGuid(idOrdinal);

                    string encryptedBlob;
                    try
                    {
                        encryptedBlob = r.GetString(passwordOrdinal);
                    }
                    catch (Exception)
                    {
                        encryptedBlob = null;
                    }

                    string reEncryptedPassword = string.IsNullOrEmpty(encryptedBlob) ? null : Encrypt(encryptedBlob, oldKey, newKey);

                    list.Add(this.CreateParameter(string.Format(global::k.a(76211), i), id));
                    list.Add(this.CreateParameter(string.Format(global::k.a(76739), i), reEncryptedPassword));
                    builder.AppendLine(string.Format(global::k.a(76460), i));
                    return true;
                }, global::l.c(1257));
        }

        #endregion

        /// <summary>
        /// An AggregateException counts as transient if any of its inner exceptions does. Every
        /// inner exception is still checked, so each one can take its number out of the list. A
        /// SqlException matches on Number, and when Number is -1 also on ErrorCode. All other
        /// exception types count as not transient.
        /// </summary>
        bool IsTransient(List<int> transientErrorNumbers, Exception ex)
        {
            bool ret = false;

            if (ex is AggregateException aggregateException)
            {
                foreach (Exception iex in aggregateException.InnerExceptions)
                {
                    ret |= IsTransient(transientErrorNumbers, iex);
                }

                return ret;
            }

            if (ex is SqlException sqex)
            {
                if (IsTransient(transientErrorNumbers, sqex.Number))
                    return true;

                if (sqex.Number == -1)
                {
                    if (IsTransient(transientErrorNumbers, sqex.ErrorCode))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A matching number is removed from the caller's list and logged, so the same number is
        /// accepted only once. An empty or null list matches nothing.
        /// </summary>
        bool IsTransient(List<int> transientErrorNumbers, int errorNumberCode)
        {
            if (ArrayUtils.IsNullOrEmpty(transientErrorNumbers)) return false;

            if (transientErrorNumbers.Contains(errorNumberCode))
            {
                transientErrorNumbers.Remove(errorNumberCode);
                ProfileManager.LogDebug(string.Format(global::k.a(79135), errorNumberCode), ProfilerLevel.Verbose);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Prompts for credentials when the session lacks a user or password and the stored ones
        /// cannot be used, either because asking is forced or because the stored user or password
        /// is empty. Otherwise a missing session password is filled from the stored one. Missing
        /// session user and domain then fall back to the stored values, and the result is
        /// registered as the session state for this data source ID.
        /// </summary>
        void IntegratedSecurityConnectionHandling()
        {
            if ((StringUtils.IsNullOrEmpty(this.ConnectionPassword) || string.IsNullOrEmpty(this.ConnectionUserName))
                && (this.AlwaysAskForPassword || string.IsNullOrEmpty(this.User) || string.IsNullOrEmpty(this.Password)))
                OpenCustomSecurityProvider(this.User);
            else if (StringUtils.IsNullOrEmpty(this.ConnectionPassword))
                ConnectionPassword = StringUtils.ToSecureString(this.Password);

            if (string.IsNullOrEmpty(ConnectionUserName))
                ConnectionUserName = VariableManager.ExpandVariables(User);
            if (string.IsNullOrEmpty(ConnectionDomain))
                ConnectionDomain = Domain;

            DataSourceManager.AddSessionState(new DataSourceSessionState(ID.ToString(), ConnectionUserName, string.Empty, ConnectionPassword));
        }

        /// <summary>
        /// Same decision as IntegratedSecurityConnectionHandling, but PowerShell credentials are
        /// applied first and the prompt validates against the user store through LoginToProvider.
        /// Variables in the user name are expanded after the fallback, so a stored User containing
        /// variables reaches authentication already expanded.
        /// </summary>
        void PrepareCustomCredentials()
        {
            DataSourcePowerShellCredentials credentials = DataSourceManager.FindPowerShellCredentials(ID.ToString());

            if (credentials != null)
            {
                this.ConnectionUserName = credentials.UserName;
                this.ConnectionPassword = credentials.Password;
            }

            if ((StringUtils.IsNullOrEmpty(this.ConnectionPassword) || string.IsNullOrEmpty(this.ConnectionUserName))
                && (this.AlwaysAskForPassword || string.IsNullOrEmpty(this.User) || string.IsNullOrEmpty(this.Password)))
                this.LoginToProvider(this.User);
            else if (StringUtils.IsNullOrEmpty(this.ConnectionPassword))
                this.ConnectionPassword = StringUtils.ToSecureString(this.Password);

            if (string.IsNullOrEmpty(this.ConnectionUserName))
                this.ConnectionUserName = this.User;

            this.ConnectionUserName = VariableManager.ExpandVariables(this.ConnectionUserName);

            if (string.IsNullOrEmpty(this.ConnectionDomain))
                this.ConnectionDomain = this.Domain;

            DataSourceManager.AddSessionState(new DataSourceSessionState(this.ID.ToString(), this.ConnectionUserName, string.Empty, this.ConnectionPassword));
        }
    }
}
