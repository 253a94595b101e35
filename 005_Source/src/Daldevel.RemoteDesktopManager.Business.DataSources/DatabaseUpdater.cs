using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Creates the schema of a database data source (the tables its SQL reads and writes, in the dialect of its
    /// engine) and tells the version of the schema a database holds.
    /// </summary>
    public class DatabaseUpdater
    {
        /// <summary>
        /// The version of the schema this application writes (kept in the DatabaseInfo table).
        /// </summary>
        public const int CurrentVersion = 2002;

        private readonly DatabaseConnectionDataSource _dataSource;
        private int? _databaseVersion;

        public DatabaseUpdater(DatabaseConnectionDataSource dataSource)
        {
            _dataSource = dataSource;
        }

        /// <summary>
        /// The line that separates the batches of a script.
        /// </summary>
        public string[] UpgradeScriptSeparator => new[] { "\r\nGO\r\n", "\nGO\n" };

        /// <summary>
        /// The version of the schema of the database, 0 when it holds none (read once).
        /// </summary>
        public int DatabaseVersion
        {
            get
            {
                if (_databaseVersion == null)
                {
                    _databaseVersion = ReadDatabaseVersion();
                }

                return _databaseVersion.Value;
            }
        }

        public bool IsUpgradeRequired => DatabaseVersion < CurrentVersion;

        /// <summary>
        /// The script that creates the schema in an empty database, in the dialect of the data source.
        /// </summary>
        public string DBScriptInit
        {
            get
            {
                var script = new StringBuilder();
                foreach (string table in Tables)
                {
                    script.Append("CREATE TABLE ").Append(_dataSource.SQLTablePrefix).Append(Translate(table)).Append(";\n");
                }

                script.AppendFormat("INSERT INTO {0}DatabaseInfo (ID, DatabaseVersion) VALUES (1, {1});\n", _dataSource.SQLTablePrefix, CurrentVersion);
                script.AppendFormat("INSERT INTO {0}DATA_SOURCE_SETTINGS (SettingsState) VALUES ('');\n", _dataSource.SQLTablePrefix);
                script.AppendFormat("INSERT INTO {0}ConnectionRepository (ID, Name, Description, IsAllowedOffline) VALUES ('{1}', 'Default', '', 1);\n",
                    _dataSource.SQLTablePrefix, ConnectionDefinitionManager.DefaultRepositoryID);
                if (_dataSource.DatabaseType == DatabaseType.SQLITE)
                {
                    script.AppendFormat("INSERT INTO Version (UserPartID) VALUES ('{0}');\n", Guid.NewGuid());
                }

                if (_dataSource.DatabaseType == DatabaseType.MYSQL)
                {
                    // The procedures that MySQLSecuritySubDataSource.DeleteUser calls: they delete what refers to the user.
                    script.AppendFormat("\nGO\nCREATE PROCEDURE {0}DeleteUserInfoIDEntryIDFkFromEntryPermission(IN UserInfoID CHAR(36), IN EntryID CHAR(36)) BEGIN"
                        + " DELETE FROM {0}UserGroupInfo WHERE {0}UserGroupInfo.UserInfoID = EntryID; DELETE FROM {0}GroupRole WHERE {0}GroupRole.UserID = EntryID; END"
                        + "\nGO\nCREATE PROCEDURE {0}DeleteUserUserAccountDetail(IN EntryID CHAR(36), IN DateTime DATETIME, IN ComputerName VARCHAR(255), IN UserName VARCHAR(255)) BEGIN"
                        + " DELETE FROM {0}UserProfile WHERE {0}UserProfile.UserID = EntryID; END\n", _dataSource.SQLTablePrefix);
                }

                return script.ToString();
            }
        }

        /// <summary>
        /// Creates the schema in an empty database; a database already at the current version is left as it is.
        /// </summary>
        /// <param name="silent">Whether the user is told the upgrade succeeded.</param>
        /// <param name="logInfo">Receives what is done, when given.</param>
        public bool Upgrade(bool silent, Action<string> logInfo)
        {
            var action = DatabaseUpgradeAction.Create;
            _dataSource.BeforeUpgrade(silent);
            _dataSource.ShowWaitProgress(silent);
            try
            {
                _databaseVersion = ReadDatabaseVersion();
                if (_databaseVersion.Value > 0 && _databaseVersion.Value < CurrentVersion)
                {
                    action = DatabaseUpgradeAction.Upgrade;
                    throw new NotSupportedException(string.Format("The database is at version {0}; this application creates version {1} and holds no script from one to the other.", _databaseVersion, CurrentVersion));
                }

                if (_databaseVersion.Value == 0)
                {
                    logInfo?.Invoke("Creating the schema, version " + CurrentVersion);
                    using (var connection = _dataSource.CreateDbConnection())
                    {
                        _dataSource.OpenConnection(connection);
                        _dataSource.ExecuteScript(DBScriptInit, connection);
                    }

                    _databaseVersion = ReadDatabaseVersion();
                }

                _dataSource.DatabaseVersionInit(_databaseVersion.Value);
            }
            catch (Exception ex)
            {
                _dataSource.LogSilentError(ex);
                _dataSource.ShowUpgradeError(ex, action);
                return false;
            }
            finally
            {
                _dataSource.HideWaitProgress();
            }

            _dataSource.AfterUpgrade(silent);
            return true;
        }

        private int ReadDatabaseVersion()
        {
            try
            {
                object version = _dataSource.ExecuteScalar<object>(string.Format("SELECT MAX(DatabaseVersion) FROM {0}DatabaseInfo", _dataSource.SQLTablePrefix));
                return version == null || version is DBNull ? 0 : Convert.ToInt32(version);
            }
            catch (DbException ex)
            {
                // The schema is missing only if a connection opens: a login the server refuses surfaces as that error.
                using (var connection = _dataSource.CreateDbConnection())
                {
                    _dataSource.OpenConnection(connection);
                }

                _dataSource.LogDebug(ex);
                return 0;
            }
        }

        /// <summary>
        /// Writes a table definition in the dialect of the data source: [name] quotes a name; {guid}, {text}, {name},
        /// {int}, {bigint}, {real}, {date}, {bool}, {blob} are column types and {autoid} an identity key.
        /// </summary>
        private string Translate(string definition)
        {
            bool mySql = _dataSource.DatabaseType == DatabaseType.MYSQL;
            bool sqlServer = _dataSource.DatabaseType == DatabaseType.SQLSERVER;
            string result = definition
                .Replace("{autoid}", mySql ? "INT NOT NULL AUTO_INCREMENT PRIMARY KEY" : sqlServer ? "INT IDENTITY(1,1) NOT NULL PRIMARY KEY" : "INTEGER PRIMARY KEY AUTOINCREMENT")
                .Replace("{guid}", mySql ? "CHAR(36)" : sqlServer ? "UNIQUEIDENTIFIER" : "GUID")
                .Replace("{text}", mySql ? "LONGTEXT" : sqlServer ? "NVARCHAR(MAX)" : "TEXT")
                .Replace("{name}", mySql ? "VARCHAR(255)" : sqlServer ? "NVARCHAR(255)" : "TEXT")
                .Replace("{int}", sqlServer || mySql ? "INT" : "INTEGER")
                .Replace("{bigint}", sqlServer || mySql ? "BIGINT" : "INTEGER")
                .Replace("{real}", mySql ? "DOUBLE" : sqlServer ? "FLOAT" : "REAL")
                .Replace("{date}", "DATETIME")
                .Replace("{bool}", mySql ? "TINYINT(1)" : sqlServer ? "BIT" : "BOOLEAN")
                .Replace("{blob}", mySql ? "LONGBLOB" : sqlServer ? "VARBINARY(MAX)" : "BLOB");

            return mySql ? result.Replace('[', '`').Replace(']', '`') : result;
        }

        /// <summary>
        /// The tables of the schema, one definition each (name, columns, key): the tables the SQL of the database data
        /// sources and of their sub data sources reads and writes.
        /// </summary>
        private IEnumerable<string> Tables
        {
            get
            {
                var tables = new List<string>
                {
                    "DatabaseInfo (ID {int} NOT NULL PRIMARY KEY, DatabaseVersion {int} NOT NULL)",
                    "DatabaseVersion (VersionNumber {bigint} NOT NULL PRIMARY KEY)",
                    "DATA_SOURCE_SETTINGS (ID {autoid}, DataSourceID {guid}, SettingsState {text}, Content {text}, ConnectionCacheID {name}, IntelligentCacheID {name},"
                        + " Description {text}, DataSourceKeywords {text}, DataSourceType {int}, CreatorUserName {name}, LoggedUserName {name})",
                    "MainConnectionTable (ID {guid} NOT NULL PRIMARY KEY, Data {text}, Name {name}, [Group] {text}, ConnectionType {int}, ConnectionSubType {name},"
                        + " SecurityGroupID {guid}, RepositoryID {guid}, OriginalRepositoryID {guid}, PermissionChanged {guid}, MetaInformation {text}, Created {date},"
                        + " LastModifiedDate {date}, LastModifiedByUser {name}, LastModifiedByMachine {name}, DELETED_UTC {date}, DELETED_BY_USER {name}, DELETED_BY_WINDOWS_SID {name})",
                    "ATTACHMENT (xID {guid} NOT NULL PRIMARY KEY, xConnectionID {guid}, xContent {text}, xLastModified {date}, xCreationDateTime {date}, xCreatedByUser {name},"
                        + " xData {blob}, xSize {int}, xFlags {int}, xGroupName {text}, xSecurityGroup {guid}, xIsPrivate {bool}, xHistoryID {guid}, xPrivateSubType {name})",
                    "Todo (ID {guid} NOT NULL PRIMARY KEY, ConnectionID {guid}, DueDate {date}, Name {name}, Priority {int}, Data {text}, UserInfoID {guid}, SecurityGroup {guid},"
                        + " ClosedDate {date}, IsPrivate {bool}, CustomField1 {text}, CustomField2 {text}, CustomField3 {text}, Comment {text}, Status {int}, AssignedToUserID {guid},"
                        + " CreationDate {date}, CreatedByUserName {name}, CreatedByLoggedUserName {name}, ModifiedDate {date}, ModifiedUsername {name}, ModifiedLoggedUserName {name})",
                    "_handbookpage (ConnectionHandbookPageID {name} NOT NULL PRIMARY KEY, ConnectionID {name}, Name {name}, Data {text}, SortPriority {int}, HandbookDefault {bool},"
                        + " CreationDate {date}, CreationUser {name}, CreationLoginUser {name}, [ModifiedDate/*ModifiedDateTime*/] {date}, ModifiedUser {name}, ModifiedLoginUser {name})",
                    "_handbookpagehistory (ConnectionHandbookPageHistoryID {name} NOT NULL PRIMARY KEY, ConnectionHandbookPageID {name}, ConnectionID {name}, Name {name}, Data {text},"
                        + " [ModifiedDate/*ModifiedDateTime*/] {date}, ModifiedUser {name}, ModifiedLoginUser {name}, HistoryType {name})",
                    "ConnectionState (ConnectionStateID {guid} NOT NULL PRIMARY KEY, ConnectionID {guid}, RepositoryID {guid}, UserID {guid}, State {int}, Comment {text},"
                        + " ExpirationDate {date}, MachineName {name}, CreationDate {date}, CreationUsername {name}, CreationLoggedUserName {name})",
                    "ConnectionLog (ID {guid} NOT NULL PRIMARY KEY, Username {name}, MachineName {name}, Message {text}, MessageType {int}, ConnectionName {name},"
                        + " ConnectionTypeName {name}, ConnectionID {guid}, ConnectionUserName {name}, StartDateTime {date}, EndDateTime {date}, StartDateTimeUTC {date},"
                        + " EndDateTimeUTC {date}, GroupName {text}, Comment {text}, LoggedUserName {name}, Prompt {text}, ClosePrompt {text}, TicketNumber {name},"
                        + " SecurityGroup {guid}, Cost {real}, Data {text}, UserInfoID {guid}, SupportClose {bool}, CloseMode {int}, OpenMode {int}, HostName {name},"
                        + " Application {name}, Version {name}, IsEmbedded {bool}, RepositoryID {guid}, CreationDate {date}, ActiveTime {int}, Status {name})",
                    "ConnectionHistory (ID {autoid}, ConnectionID {guid}, ModifyDate {date}, ChangeDate {date}, FieldName {name}, OldValue {text}, CurrentValue {text},"
                        + " UserName {name}, MachineName {name}, RepositoryID {guid})",
                    "ConnectionLogHistory (ID {autoid}, ConnectionID {guid}, DateModified {date}, HostName {name}, UserName {name}, DatabaseID {guid}, Comment {text},"
                        + " Data {text}, DeleteHistory {bool})",
                    "ServerLog (ID {autoid}, Message {text}, Username {name}, Title {name}, Category {int}, MessageType {int}, MachineName {name}, ConnectionID {guid},"
                        + " Context {text}, CreationDate {date}, RepositoryID {guid})",
                    "UserAccount (ID {guid} NOT NULL PRIMARY KEY, FullName {name}, IsTemplate {bool}, Email {name}, MetaData {text}, Data {text}, CreationDate {date},"
                        + " CreationUserName {name}, CreationLoggedUserName {name}, ModifiedDate {date}, ModifiedUserName {name}, ModifiedLoggedUserName {name},"
                        + " UserMustChangePasswordAtNextLogon {bool}, ConnectionOverrides {text}, ConnectionOverridesHash {name}, PrivateConnections {text},"
                        + " PrivateConnectionCacheID {name}, SecurityKeyInfo {text}, Password {text}, PasswordFormat {int}, DeleteUserAccountID {guid})",
                    "UserSecurity (ID {guid} NOT NULL PRIMARY KEY, Name {name}, UserType {int}, IsAdministrator {bool}, IsEnabled {bool}, CanAdd {bool}, CanDelete {bool},"
                        + " CanEdit {bool}, CustomSecurity {text}, ModifiedUserName {name}, ModifiedLoggedUserName {name}, ModifiedDate {date}, CreationUserName {name},"
                        + " CreationLoggedUserName {name}, CreationDate {date}, ServerUserType {int}, HasAccessRDM {bool}, HasAccessPVM {bool}, HasAccessWeb {bool},"
                        + " HasAccessWebLogin {bool}, HasAccessLauncher {bool}, UPN {name}, LoginEmail {name}, Repositories {text}, Licenses {text}, UserLicenceType {int},"
                        + " IsLocked {bool}, PasswordHash {text}, Salt {name}, PasswordFormat {int}, MustChangePassword {bool})",
                    "UserProfile (ID {guid} NOT NULL PRIMARY KEY, UserID {guid}, Name {name}, FirstName {name}, LastName {name}, CompanyName {name}, Phone {name}, Fax {name},"
                        + " State {name}, Address {text}, CountryCode {name}, CountryName {name}, GravatarEmail {name}, CreationDate {date}, Culture {name}, Workphone {name},"
                        + " CellPhone {name}, JobTitle {name}, Department {name}, ServerUserType {int})",
                    "GroupInfo (ID {guid} NOT NULL PRIMARY KEY, Name {name}, Description {text}, MetaData {text}, CreationDate {date}, CreationLoggedUserName {name},"
                        + " CreationUserName {name}, ModifiedDate {date}, ModifiedUserName {name}, ModifiedLoggedUserName {name})",
                    "UserGroupInfo (ID {guid} NOT NULL PRIMARY KEY, UserInfoID {guid}, GroupInfoID {guid}, CreationDate {date}, ModifiedDate {date}, ModifiedUserName {name},"
                        + " ModifiedLoggedUserName {name})",
                    "Security (ID {guid} NOT NULL PRIMARY KEY, RepositoryID {guid})",
                    "GroupRole (UserID {guid} NOT NULL, RoleID {guid} NOT NULL, IsDeleted {bool}, PRIMARY KEY (UserID, RoleID))",
                    "ConnectionRepository (ID {guid} NOT NULL PRIMARY KEY, Name {name}, Description {text}, Image {blob}, ImageName {name}, IsAllowedOffline {bool},"
                        + " RepositorySettings {text}, CreationDate {date}, ModifiedDate {date}, ModifiedLoggedUserName {name}, ModifiedUserName {name})",
                    "UserRoamingSetting (SettingGuid {guid} NOT NULL, SettingName {int} NOT NULL, SettingKey {name}, SettingData {text}, PRIMARY KEY (SettingGuid, SettingName))"
                };

                if (_dataSource.DatabaseType == DatabaseType.SQLITE)
                {
                    tables.Add("Version (UserPartID {guid} NOT NULL PRIMARY KEY)");
                }

                return tables;
            }
        }
    }
}
