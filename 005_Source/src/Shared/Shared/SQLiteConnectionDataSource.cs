/*
 * Connects the application to a SQLite database file and manages that file's lifecycle: creating
 * it, prompting for its password, changing the password and copying it during edition migrations.
 * Initialize either creates a missing file with CreateDatabase or, for an existing file, probes it
 * with TestConnection to detect encryption. The ConnectionString getter is where the password is
 * obtained, from the cached ConnectionPassword, the stored Password or an interactive prompt, so
 * most database work can raise dialogs. The password is persisted only as SafePassword, an
 * encrypted form that the Password property encrypts and decrypts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml.Serialization;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business.DataSources.SQLite;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Mono.Data.Sqlite;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable]
    [XmlSerializerAssembly("Services.XmlSerializers")]
    public partial class SQLiteConnectionDataSource : DatabaseConnectionDataSource
    {
        /// <summary>
        /// Set only by Initialize, from the file-exists branch or from CreateDatabase's result, and
        /// returned by it.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// Migration step that moves the database file next to the current options file and
        /// repoints Database at the copy.
        /// </summary>
        public class SQLiteEditionMigrationFileInformation : EditionMigrationFileInformation
        {
            public SQLiteEditionMigrationFileInformation(BaseConnectionDataSource dataSource)
                : base(dataSource)
            {
                // Destination and Source stay unset on any early return, and Migrate then does
                // nothing.
                SQLiteConnectionDataSource sqliteDatasource = Datasource as SQLiteConnectionDataSource;

                if (sqliteDatasource == null)
                {
                    return;
                }

                // The destination folder is the directory of the options file, and the file name
                // is taken from the unexpanded Database value.
                string sourceDirectory = Path.GetDirectoryName(FileManager.CurrentOptionFileName);

                string filename = Path.GetFileName(sqliteDatasource.Database);

                if (string.IsNullOrEmpty(sourceDirectory) || string.IsNullOrEmpty(filename))
                {
                    return;
                }

                Destination = Path.Combine(sourceDirectory, filename);

                Source = sqliteDatasource.Database;
            }

            public override void Migrate()
            {
                // The base step runs first; the file copy below happens only after it returns.
                base.Migrate();

                if (Datasource == null)
                {
                    return;
                }

                if (string.IsNullOrEmpty(Source) || string.IsNullOrEmpty(Destination))
                {
                    return;
                }

                // A database already in the options folder needs no copy.
                if (Source == Destination)
                {
                    return;
                }

                bool overwrite = false;

                // When the destination already exists, the user chooses: Yes overwrites, while No
                // or Cancel leaves overwrite false, which skips both the copy and the repointing
                // below.
                if (IsConflicted)
                {
                    string validationMessage = string.Format(MsgResources.TheFileXAlreadyExistsInTheDestinationFolderWhatWillYouDoWithIt, Path.GetFileName(Source));
                    var result = UIService.ShowYesNoCancelMessage(null, validationMessage, MsgResources.OverwriteTheFile, MsgResources.SkipTheFile);

                    if (result == UIDialogResult.Yes)
                    {
                        overwrite = true;
                    }
                }

                if (!IsConflicted || overwrite)
                {
                    // Database is repointed only after the copy succeeds, so an exception from
                    // File.Copy leaves the data source on the original file.
                    File.Copy(Source, Destination, overwrite);
                    var ds = Datasource as SQLiteConnectionDataSource;

                    if (ds != null)
                    {
                        ds.Database = Destination;
                    }
                }
            }
        }
        /// <summary>
        /// A single apostrophe is forbidden in passwords; ValidatePassword and ForbiddenCharacters
        /// both read this list.
        /// </summary>
        private static readonly string[] forbiddenPasswordCharacters = 
        {
            "'"
        };

        public SQLiteConnectionDataSource()
        {
            // New instances default to silent updates, a 60 second command timeout and online
            // mode, which the Migrate override also enforces.
            SilentUpdate = true;
            CommandTimeout = 60;
            OfflineMode = OfflineMode.Online;
        }

        public override IImage DashboardImageLarge => ImageResources.DashboardSQLiteLarge;

        public override IImage ImageLarge => ImageResources.DataSourceSQLiteLarge;

        public override IImage ImageSmall => ImageResources.DataSourceSQLiteSmall;

       /// <summary>
       /// Builds display text listing the forbidden characters, one per line.
       /// </summary>
       public static string ForbiddenCharacters 
       { 
           get
           {
               string[] forbiddenCharacters = forbiddenPasswordCharacters;

               string validationString = string.Empty;
               for (int i = 0; i < forbiddenCharacters.Length; i++)
               {
                   string forbiddenCharacter = forbiddenCharacters[i];
                   // The literal backslash-n-backslash-r pair is a marker that the return
                   // statement turns into a real newline; for the apostrophe the text becomes
                   // marker, space, apostrophe, and is returned as a newline, a space and the
                   // apostrophe.
                   validationString += "\\n\\r " + forbiddenCharacter;
               }
               return validationString.TrimEnd().Replace("\\n\\r", "\n");
           }
       }

        public override string ConnectionString
        {
            get
            {
                // With no password required, ConnectionPassword is left alone and the connection
                // string is built from whatever it holds, which leaves out the Password key when
                // it is empty.
                if (RequiresPassword)
                {
                    if (AlwaysAskForPassword && StringUtils.IsNullOrEmpty(ConnectionPassword))
                    {
                        // The wait indicator is hidden so the password dialogs below are not
                        // covered by it.
                        UIService.HideWaitProgress();

                        // Repeats until a password passes the test; cancelling either dialog
                        // throws UserCancelConnectionException, and that exception is the only way
                        // out other than a successful password.
                        while (true)
                        {
                            string finalPassword;

                            // An existing file gets a login prompt; a missing file gets the
                            // create-password dialog instead, because no database exists yet to
                            // check against.
                            if (File.Exists(DatabasePathExpanded))
                            {
                                finalPassword = ShowSQLitePasswordRequest();
                            }
                            else
                            {
                                finalPassword = ShowCreateSQLiteDatabasePassword();
                            }

                            string testMessage = string.Empty;
                            // A new file cannot be tested, so the entered password is accepted as
                            // is.
                            if (File.Exists(DatabasePathExpanded))
                            {
                                testMessage = TestConnection(finalPassword);
                            }

                            if (string.IsNullOrEmpty(testMessage))
                            {
                                ConnectionPassword = StringUtils.ToSecureString(finalPassword);
                                break;
                            }

                            // The underlying driver message is shown only at debug level or on a
                            // development machine.
                            if (OptionManager.Options.IsDebugLevel(DebugLevel.Debug) || SystemManager.IsDevelopmentComputer)
                            {
                                UIService.ShowErrorMessage(MsgResources.TheDatabasePasswordIsInvalid + Environment.NewLine + Environment.NewLine + testMessage);
                            }
                            else
                            {
                                UIService.ShowErrorMessage(MsgResources.TheDatabasePasswordIsInvalid);
                            }
                        }
                    }
                    else
                    {
                        if (StringUtils.IsNullOrEmpty(ConnectionPassword))
                        {
                            // Without always-ask, the decrypted stored password fills the cache on
                            // first use.
                            ConnectionPassword = StringUtils.ToSecureString(Password);
                        }
                    }
                }

                return GetConnectionString(StringUtils.FromSecureString(ConnectionPassword));
            }
        }

        /// <summary>
        /// Unlike ConnectionString, this uses only the stored Password and never prompts or reads
        /// the cached ConnectionPassword.
        /// </summary>
        public string SqliteConnectionString
        {
            get
            {
                var builder = new SqliteConnectionStringBuilder();
                builder.DataSource = DatabasePathExpanded;
                if (!string.IsNullOrEmpty(Password))
                {
                    builder.Password = Password;
                }
                return InjectAdvancedSettings(builder.ToString());
            }
        }

        public override DateTime CurrentUtcTime => DateTime.UtcNow;

        /// <summary>
        /// Database keeps any environment variables unexpanded for storage; file operations use
        /// this expanded path.
        /// </summary>
        public string DatabasePathExpanded => VariableManager.ExpandEnvironmentVariables(Database);

        /// <summary>
        /// Returns an empty string when the connection opens and the exception message when it does
        /// not, so callers test for emptiness.
        /// </summary>
        public static string TestConnectionString(string connectionString)
        {
            try
            {
                using (var connection = new SqliteConnection(connectionString))
                {
                    connection.Open();
                    return string.Empty;
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Returns false when any forbidden character appears; password must not be null, because
        /// Contains is called on it directly.
        /// </summary>
        public static bool ValidatePassword(string password)
        {
            foreach (string forbiddenCharacter in forbiddenPasswordCharacters)
            {
                if (password.Contains(forbiddenCharacter))
                {
                    return false;
                }
            }
            return true;
        }

        #region Manage password
        public static void ManagePassword(BaseConnectionDataSource baseConnectionDataSource)
        {
            // The pattern in the while condition makes this act as a type-checked if: every path
            // ends in break, so it runs at most once, and it does nothing for other data source
            // types.
            while (baseConnectionDataSource is SQLiteConnectionDataSource connectionDataSource)
            {
                var result = UIService.ShowSQLiteChangePassword(false);
                if (result.Cancel)
                {
                    break;
                }

                var newPassword = StringUtils.ToSecureString(result.Password);

                // The password is changed through the current ConnectionString, which may prompt
                // for the old password; if the change fails, no setting is touched.
                if (!SQLiteHelper.ChangePassword(connectionDataSource.ConnectionString, newPassword)) 
                    break;

                // An empty new password removes the password requirement.
                connectionDataSource.RequiresPassword = !string.IsNullOrEmpty(StringUtils.FromSecureString(newPassword));
                connectionDataSource.ConnectionPassword = newPassword;

                // With always-ask, nothing is stored on disk and only the in-memory cache keeps
                // the new password.
                if (connectionDataSource.AlwaysAskForPassword)
                {
                    connectionDataSource.Password = null;
                }
                else
                {
                    connectionDataSource.Password = StringUtils.FromSecureString(newPassword);
                }

                // With an empty password there is nothing to ask for, so always-ask is turned off.
                if (newPassword == StringUtils.EmptySecureString)
                {
                    connectionDataSource.AlwaysAskForPassword = false;
                }

                // Both the connection and the options are saved so the new password state
                // persists.
                connectionDataSource.SaveConnection(null);
                OptionManager.SaveOptions();
                break;
            }
        }
        #endregion

        /// <summary>
        /// Copies this instance's SQLite settings into the argument, so the values flow from this
        /// instance to dataSource; the while with break acts as a type-checked if.
        /// </summary>
        public override void Assign(BaseConnectionDataSource dataSource)
        {
            base.Assign(dataSource);

            while (dataSource is SQLiteConnectionDataSource sqliteDs)
            {
                sqliteDs.Database = Database;
                sqliteDs.SafePassword = SafePassword;
                sqliteDs.AdvancedParameters = AdvancedParameters;
                sqliteDs.ConnectionPassword = ConnectionPassword;
                sqliteDs.RequiresPassword = RequiresPassword;
                sqliteDs.CommandTimeout = CommandTimeout;
                sqliteDs.AlwaysAskForPassword = base.AlwaysAskForPassword;
                break;
            }
        }

        public override void ClearCredentials()
        {
            base.ClearCredentials();
            // Going through the Password setter also clears SafePassword.
            Password = string.Empty;
        }

        public override IDbConnection CreateDbConnection(string connectionString)
        {
            return new SqliteConnection(connectionString);
        }

        public override void DisableDataSourcePassword()
        {
            base.DisableDataSourcePassword();
            AlwaysAskForPassword = true;
            // Clears the encrypted value directly, so the next connection needs a prompt.
            SafePassword = string.Empty;
        }

        public override DataSourceCategory DataSourceCategory => DataSourceCategory.File;

        public override DataSourceCategoryDetail DataSourceCategoryDetail => DataSourceCategoryDetail.MonDrive;

        public override DataSourceType DataSourceType => DataSourceType.SQLite;

        public override DataSourceUsage DataSourceUsage => DataSourceUsage.Connection;

        /// <summary>
        /// Defaults are needed only while Database is null, empty or whitespace.
        /// </summary>
        [XmlIgnore]
        public override bool DefaultSettingsRequired => string.IsNullOrWhiteSpace(Database);

        public override string Description => String.Format(MsgResources.SQLiteConnectionDataSourceDescriptionFormat, base.Description, Database);

        #region Migration 
        public override EditionMigrationFileInformation GetMigrationInformation()
        {
            return new SQLiteEditionMigrationFileInformation(this);
        }

        #endregion

        public override bool IsAdvancedDataSource => true;

        public override bool IsDataSourceSettingsSupported => false;

        /// <summary>
        /// Excluded from XML serialization, so only the encrypted SafePassword is persisted; an
        /// empty SafePassword returns an empty string without decrypting.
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

                // Encrypts and decrypts with the same key from GetBackupPassword, so a value
                // written by the setter is read back here.
                return EncryptionManager.DecryptBasic(SafePassword, GetBackupPassword());
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    SafePassword = string.Empty;
                }
                else
                {
                    SafePassword = EncryptionManager.EncryptBasic(value, GetBackupPassword());
                }
            }
        }

        public bool RequiresPassword { get; set; }

        public string SafePassword { get; set; }

        public override bool SupportBackup => true;
        
        public override bool SupportDatabaseDiagnostic => true;

        public override bool SupportDataSourceInfoHtml => true;

        public override bool SupportLastUsageLogs => true;

        public override bool SupportOfflineMode => false;

        public override bool SupportPackDataSource => true;

        public override bool SupportStoredDataSourceSettings => false;

        public override string SvgName => SvgNames.SQLite;

        public override string TypeName => "SQLite";

        public override string GetDataSourceFileName()
        {
            return DatabasePathExpanded;
        }
 
        public override string GetErrorMessageInformation()
        {
            return "(SQLite File: " + DatabasePathExpanded;
        }

        public override Connection[] GetSecureConnectionGroups()
        {
            var connectionSecurity = new List<DatabaseConnectionInformation>();

            // Returns an empty array when no connection can be created.
            using (var conn = CreateDbConnection())
            {
                if (conn == null)
                {
                    return new Connection[0];
                }
                conn.Open();
                // Reads each row's serialized data, ID and security group, leaving out rows of
                // connection type 42.
                using (var command = CreateDbCommand("select Data, ID AS ConnectionIDString, SecurityGroupID FROM MainConnectionTable where ConnectionType <> 42", conn))
                {
                    PrepareDbCommand(command);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            try
                            {
                                var securityInformation = new DatabaseConnectionInformation();

                                securityInformation.ConnectionID = new Guid(reader["ConnectionIDString"].ToString());
                                securityInformation.Value = reader["Data"] as string;
                                securityInformation.SecurityGroup = ReadNullGuid(reader, reader.GetOrdinal("SecurityGroupID"));

                                connectionSecurity.Add(securityInformation);
                            }
                            catch (Exception e)
                            {
                                LogManager.LogDebug(e);
                            }
                        }
                    }
                }
            }

            // The collected raw values are decrypted and deserialized in one pass after the reader
            // is closed.
            return DatabaseConnectionInformation.DecryptAndDeserializeData(this, connectionSecurity);
        }

        public override byte[][] GetServerVersions()
        {
            return null;
        }

        public override bool Initialize()
        {
            bool init = base.Initialize();
            {
                // An existing file counts as initialized even when the probe below fails.
                if (File.Exists(DatabasePathExpanded))
                {
                    initialized = true;

                    // With no password flagged yet, an empty-password probe detects an encrypted
                    // file.
                    if (!RequiresPassword)
                    {
                        string message = TestConnection(string.Empty);

                        // SQLite reports this message for an encrypted file opened without its
                        // key; both flags are set so the next ConnectionString access prompts for
                        // the password.
                        if (message.Contains("the database file is encrypted or is not a database"))
                        {
                            AlwaysAskForPassword = true;
                            RequiresPassword = true;
                        }
                    }
                }
                else
                {
                    // A missing file is created, and the result of that creation becomes the
                    // return value.
                    initialized = CreateDatabase();
                }
            }
            return initialized;
        }

        public override void Migrate()
        {
            base.Migrate();

            // This type does not support offline mode, so any stored offline setting is reset to
            // online.
            if (OfflineMode != OfflineMode.Online)
            {
                OfflineMode = OfflineMode.Online;
            }
        }

        #region Standard Edition

        public override bool MigrateStandardEdition()
        {
            // DatabasePathExpanded is expanded once more and made absolute, so the comparison in
            // CanMigrateStandardFile works on full paths.
            string source = Path.GetFullPath(VariableManager.ExpandEnvironmentVariables(DatabasePathExpanded));
            // The destination keeps the file name but is placed in the local application
            // directory.
            string destination = Path.GetFullPath(VariableManager.ExpandEnvironmentVariables(FileUtils.Combine(FileManager.LocalApplicationDirectory, Path.GetFileName(Database))));

            if (!CanMigrateStandardFile(source, destination))
            {
                return false;
            }

            try
            {
                // File.Copy is called without overwrite, so an existing destination throws, is
                // logged, and the method returns false with Database unchanged.
                File.Copy(source, destination);

                Database = destination;

                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
            }

            return false;
        }

        #endregion

        #region Save & Restore connections public methods

        public override bool ReSaveConnections(Connection[] connections, DataSourceSettings dataSourceSettings)
        {
            bool ok = false;
            using (IDbConnection connection = CreateDbConnection())
            {
                if (connection == null)
                {
                    return false;
                }
                connection.Open();
                // All connections are saved in one transaction, so either every one is written or
                // the rollback discards them all.
                using (var transaction = connection.BeginTransaction())
                {
                    try
                    {
                        this.SaveConnections(connections, transaction, SecurityProviderManager.Provider);
                        transaction.Commit();
                        ok = true;
                    }
                    catch (Exception ex)
                    {
                        this.Rollback(transaction);
                        // The full exception text, including the stack trace, is shown to the
                        // user.
                        UIService.ShowErrorMessage(ex.ToString());
                        ok = false;
                    }
                }
            }
            return ok;
        }

        public override void ResetCredentialCache()
        {
            // Clearing the cached password makes the next ConnectionString access reload the
            // stored password or prompt again.
            ConnectionPassword = StringUtils.EmptySecureString;
            ConnectionCacheID = string.Empty;
        }

        public override bool? RestoreConnections(Connection[] connections)
        {
            // Opens a connection and enables foreign keys before restoring; failure at this step
            // returns false before anything is saved.
            using (var conn = CreateDbConnection())
            {
                if (conn == null)
                {
                    return false;
                }
                conn.Open();
                try
                {
                    ExecuteNonQuery("PRAGMA foreign_keys = ON", conn);
                }
                catch
                {
                    return false;
                }
            }

            // Unlike ReSaveConnections, each connection is saved separately with no shared
            // transaction.
            foreach (var connection in connections)
            {
                this.SaveConnection(connection);
            }

            return true;
        }

        #endregion

        public override void SetDefaultSettings()
        {
            base.SetDefaultSettings();
            string database = Path.Combine(FileManager.DataSourceDefaultDirectory, "Default.sqlite");

            // Picks the first free file name: if Default.sqlite and Default1.sqlite both exist,
            // the loop tries Default1, then Default2, and stops at Default2.sqlite.
            for (int i = 0; File.Exists(VariableManager.ExpandEnvironmentVariables(database)); i++)
            {
                database = Path.Combine(FileManager.DataSourceDefaultDirectory, string.Format("Default{0}.sqlite", i + 1));
            }

            Database = database;
        }

        /// <summary>
        /// Builds the connection string from the given password instead of the ConnectionString
        /// property, so testing never prompts; returns empty on success and the error message on
        /// failure.
        /// </summary>
        public string TestConnection(string password)
        {
            try
            {
                using (IDbConnection conn = this.CreateDbConnection(GetConnectionString(password)))
                {
                    conn.Open();

                    // A trivial query makes the file actually be read, so a wrong key or a
                    // non-database file surfaces here and not only on a later query.
                    ExecuteScalar("SELECT 1", conn);

                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
                return ex.Message;
            }
        }

        internal override string AggregateGroup(int group = 1)
        {
            // Values below 1 are clamped, so group 0 gives "group_concat(1)".
            group = group < 1 ? 1 : group;
            return string.Format("group_concat({0})", group);
        }

        #region CreateSubDatasource
        protected override AttachmentSubDataSource CreateAttachmentSubDataSource()
        {
            return new SQLiteAttachmentSubDataSource();
        }

        protected override IDbDataAdapter CreateDbDataAdapter(IDbCommand dbCommand)
        {
            return new SqliteDataAdapter { SelectCommand = dbCommand as SqliteCommand };
        }

        protected override InformationSubDataSource CreateInformationSubDataSource()
        {
            return new SQLiteInformationSubDataSource();
        }

        protected override LogSubDataSource CreateLogSubDataSource()
        {
            return new SQLiteLogSubDataSource();
        }

        protected override IDbDataParameter CreateParameter()
        {
            return new SqliteParameter();
        }

        protected override SecuritySubDataSource CreateSecuritySubDataSource()
        {
            return new SQLiteSecuritySubDataSource();
        }

        protected override TodoSubDataSource CreateTodoSubDataSource()
        {
            return new SQLiteTodoSubDataSource();
        }
        #endregion

        protected override string GetConnectionCacheID()
        {
            // The cache ID is the UserPartID from the first row of the Version table.
            return this.ExecuteScalar<Guid>("SELECT UserPartID from Version LIMIT 1;").ToString();
        }

        private string GetConnectionString(string password)
        {
            var builder = new SqliteConnectionStringBuilder();
            builder.DataSource = DatabasePathExpanded;

            // With an empty password the Password key is left out, which opens an unencrypted
            // file.
            if (!string.IsNullOrEmpty(password))
            {
                builder.Password = password;
            }

            return InjectAdvancedSettings(builder.ConnectionString);
        }

        /// <summary>
        /// Returns the same constant on every call, so the Password getter and setter share one
        /// key.
        /// </summary>
        private static string GetBackupPassword()
        {
            return "SD9p)S RM_Backup_Password by Daldevel SD9p)S";
        }

        private string ShowCreateSQLiteDatabasePassword()
        {
            ISQLiteLoginResult askPasswordResult = UIService.ShowSQLiteChangePassword(true);

            if (!askPasswordResult.Cancel)
            {
                return askPasswordResult.Password;
            }
            // Cancelling throws instead of returning, which ends the prompt loop in
            // ConnectionString.
            throw new UserCancelConnectionException();
        }

        private string ShowSQLitePasswordRequest()
        {
            ISQLiteLoginResult askPasswordResult = UIService.ShowSQLiteLogin();

            if (!askPasswordResult.Cancel)
            {
                return askPasswordResult.Password;
            }
            throw new UserCancelConnectionException();
        }

        /// <summary>
        /// Creates the file, sets the password when one is required, runs the init script and then
        /// the upgrader; the local initialized shadows the field, which Initialize sets from this
        /// return value.
        /// </summary>
        private bool CreateDatabase()
        {
            bool initialized = false;
            try
            {
                if (string.IsNullOrEmpty(Database))
                {
                    UIService.ShowValidationMessage(MsgResources.TheDatabaseFilenameIsRequired);
                    return initialized;
                }

                // The existence check reads ConnectionString, which may prompt for a new password
                // before anything is created.
                if (SQLiteHelper.DatabaseExists(Database, this.ConnectionString))
                {
                    UIService.ShowValidationMessage(MsgResources.DatabaseAlreadyExists);
                    return initialized;
                }

                SqliteConnection.CreateFile(DatabasePathExpanded);

                if (RequiresPassword)
                {
                    // By this point the ConnectionString getter has filled ConnectionPassword, so
                    // this applies the chosen password to the new empty file.
                    SQLiteHelper.SetPassword(this.ConnectionString);
                }

                SQLiteHelper.ExecuteNonQuery(this.ConnectionString, Upgrader.DBScriptInit, logBackup: false);

                // The upgrader brings the freshly initialized schema up to the current version.
                Upgrader.Upgrade(true, null);

                initialized = true;
            }
            catch (Exception ex)
            {
                // A user cancellation is swallowed without logging or a message, and the method
                // returns false.
                if (!ErrorManager.IsException<UserCancelConnectionException>(ex))
                {
                    LogManager.LogError(ex);

                    UIService.ShowValidationMessage(MsgResources.UnableToCreateDatabaseCrLfCrLf + ex.Message);
                    initialized = false;
                }
            }
            return initialized;
        }
    }
}
