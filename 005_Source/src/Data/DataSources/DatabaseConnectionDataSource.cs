/*
 * Persists connections and data source settings to a database and supplies the connection,
 * command, logging and credential helpers that these writes use. The save methods follow one
 * pattern: create a database connection, open it with OpenConnection, begin a transaction, call
 * the transactional SaveConnections overload, and commit. On an exception they roll back through
 * Rollback, which swallows its own errors, and then report the error. PrepareDbCommand rewrites
 * "?" placeholders into named parameters, and OfflineCacheDirty decides whether credential fields
 * differ from an original instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public abstract partial class DatabaseConnectionDataSource : BaseConnectionDataSource, IDatabaseUpdater
    {
        #region Methods

        public bool IsServerEncrypted()
        {
            // The flag is read from the database only on the first call and cached in
            // isServerEncrypted for the life of the instance. Convert.ToBoolean on a string
            // accepts only true/false text, ignoring case. A null result gives false, and that
            // false is cached too.
            if (!isServerEncrypted.HasValue)
            {
                isServerEncrypted = Convert.ToBoolean(ExecuteScalar<string>(string.Format("SELECT IsCrm FROM {0}{1} WHERE ID = 0", SQLTablePrefix, "Information")));
            }

            return isServerEncrypted.Value;
        }

        public void LogDebug(Exception ex)
        {
            LogManager.LogDebug(ex, false);
        }

        public void LogDebug(string message)
        {
            LogManager.LogDebug(message, DebugLevel.Debug, false);
        }

        public void LogInfo(string message)
        {
            LogManager.LogInfo(message);
        }

        public void LogSilentError(string message)
        {
            LogManager.LogSilentError(message);
        }

        public void LogSilentError(Exception ex)
        {
            LogManager.LogSilentError(ex);
        }

        public override void OfflineCacheDirty(BaseConnectionDataSource original)
        {
            base.OfflineCacheDirty(original);

            // If the base comparison already marked the cache dirty, the flag stays set and no
            // further checks run.
            if (IsOfflineCacheDirty)
            {
                return;
            }

            // When the original is not a database data source, there is nothing to compare, so the
            // flag keeps the value the base call left.
            var ds = original as DatabaseConnectionDataSource;
            if (ds == null)
            {
                return;
            }

            // The flag is set first, and a true result from OriginalCompare on the user name,
            // password or advanced parameters returns with it still set. Only when all three
            // checks return false is the flag cleared again.
            IsOfflineCacheDirty = true;

            if (OriginalCompare(ds.DBLoginUserName, this.DBLoginUserName))
            {
                return;
            }

            if (OriginalCompare(ds.DBLoginPassword, this.DBLoginPassword))
            {
                return;
            }

            if (OriginalCompare(ds.AdvancedParameters, this.AdvancedParameters))
            {
                return;
            }

            IsOfflineCacheDirty = false;
        }

        public virtual void OpenConnection(IDbConnection dbConnection)
        {
            if (dbConnection == null)
            {
                return;
            }

            // Only a Closed connection is opened, so passing an already open connection does not
            // call Open a second time.
            if (dbConnection.State == ConnectionState.Closed)
            {
                dbConnection.Open();
            }
        }

        public virtual void PrepareDbCommand(IDbCommand dbCommand)
        {
            var cmdText = dbCommand.CommandText;
            // Parameters are taken in collection order, and each one replaces the next remaining
            // "?" with its name, adding "@" if it is missing. For example, "A = ? AND B = ?" with
            // parameters ID and @Name becomes "A = @ID AND B = @Name".
            foreach (IDbDataParameter param in dbCommand.Parameters)
            {
                cmdText = StringUtils.ReplaceFirst(cmdText, "?", param.ParameterName.StartsWith("@") ? param.ParameterName : "@" + param.ParameterName);
            }

            dbCommand.CommandText = cmdText;

            // The timeout is only ever raised, never lowered. With CommandTimeout 60 and a command
            // at 30, the command gets 60; a CommandTimeout of 0 leaves the command unchanged.
            if (CommandTimeout > 0 && CommandTimeout > dbCommand.CommandTimeout)
            {
                dbCommand.CommandTimeout = CommandTimeout;
            }
        }

        /// <summary>
        /// The connections and the settings are written in one transaction, so a failure rolls back
        /// both. The settings are saved only when they are non-null and
        /// SupportStoredDataSourceSettings is true. This method uses
        /// SecurityProviderManager.Provider and returns false after showing the error.
        /// </summary>
        public override bool ReSaveConnections(Connection[] connections, DataSourceSettings dataSourceSettings)
        {
            bool retValue;

            using (var connection = CreateDbConnection())
            {
                if (connection == null)
                {
                    return false;
                }

                OpenConnection(connection);

                using (var transaction = connection.BeginTransaction())
                {
                    try
                    {
                        SaveConnections(connections, transaction, SecurityProviderManager.Provider);
                        if (dataSourceSettings != null && SupportStoredDataSourceSettings)
                        {
                            SaveDataSourceSettings(dataSourceSettings, transaction);
                        }
                        transaction.Commit();

                        retValue = true;
                    }
                    catch (Exception ex)
                    {
                        Rollback(transaction);
                        UIService.ShowErrorMessage(ex.ToString(), false);
                        retValue = false;
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Empty default that derived data sources may override.
        /// </summary>
        public virtual void ResetConnectionHistorySQL()
        {
        }

        /// <summary>
        /// Clears every cached credential field, removes the session state keyed by this source's
        /// ID string, and logs off this data source.
        /// </summary>
        public override void ResetCredentialCache()
        {
            ConnectionPassword = StringUtils.EmptySecureString;
            ConnectionUserName = string.Empty;
            ConnectionDomain = string.Empty;
            ConnectionCacheID = string.Empty;
            DataSourceManager.RemoveSessionState(ID.ToString());
            DataSourceAuthenticationManager.Logoff(this);
        }

        public void Rollback(IDbTransaction dbTransaction)
        {
            // Rollback failures are ignored, so callers inside a catch block still go on to log
            // and report the original exception.
            try
            {
                if (dbTransaction != null)
                {
                    dbTransaction.Rollback();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns null when the connection is null, no database connection can be created, or the
        /// save fails. Otherwise it returns the transactional overload's result: true if the
        /// connection already existed and was updated, false if it was inserted. Unlike the array
        /// overload, it uses this.SecurityProvider.
        /// </summary>
        public override bool? SaveConnection(Connection connection)
        {
            using (var d = DebugStopwatchManager.Create("SQLite GetDataSourceSettings()", true, ProfilerLevel.TraceDev))
            {
                if (connection == null)
                {
                    return null;
                }

                using (var dbConnection = CreateDbConnection())
                {
                    if (dbConnection == null)
                    {
                        return null;
                    }

                    OpenConnection(dbConnection);

                    using (var dbTransaction = dbConnection.BeginTransaction())
                    {
                        bool? retValue;

                        try
                        {
                            retValue = SaveConnections(new[] { connection }, dbTransaction, this.SecurityProvider);

                            dbTransaction.Commit();
                        }
                        catch (Exception ex)
                        {
                            Rollback(dbTransaction);
                            LogManager.LogError(ex);
                            UIService.ShowMessage(ex.ToString());
                            retValue = null;
                        }

                        return retValue;
                    }
                }
            }
        }

        public override void SaveConnectionOverrides(string content)
        {
            // When no user info ID is set, an internal user info record is created first, and the
            // method returns without saving if that fails. After that, security is reloaded and
            // the content is also stored on ConnectionOverrideManager before the database save.
            if (SecurityManager.UserInfoID == null)
            {
                if (!Security.CreateInternalUserInfo())
                {
                    return;
                }

                var saveContent = content;

                SecurityManager.LoadSecurity(this);

                ConnectionOverrideManager.ConnectionUserOverridesSaverString = saveContent;
            }

            SaveConnectionOverridesContent(content);
        }

        /// <summary>
        /// The result of the transactional overload is discarded. The method returns true only
        /// after a commit, and false for null input, a missing database connection, or any
        /// exception.
        /// </summary>
        public override bool SaveConnections(Connection[] connections)
        {
            if (connections == null)
            {
                return false;
            }

            using (var dbConnection = CreateDbConnection())
            {
                if (dbConnection == null)
                {
                    return false;
                }

                OpenConnection(dbConnection);

                using (var dbTransaction = dbConnection.BeginTransaction())
                {
                    try
                    {
                        SaveConnections(connections, dbTransaction, SecurityProviderManager.Provider);
                        dbTransaction.Commit();

                        return true;
                    }
                    catch (Exception ex)
                    {
                        Rollback(dbTransaction);
                        LogManager.LogError(ex);
                        UIService.ShowMessage(ex.ToString());
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Each connection is checked for existence within the same transaction, then updated if it
        /// exists or inserted if not. Macros first also get InsertOverrideMacro with the existence
        /// flag. The result is true if at least one connection already existed, so an empty
        /// sequence gives false. The list is materialized once, so the same items feed both the
        /// loop and UpdateConnectionFolders, which runs once after every connection has been
        /// written.
        /// </summary>
        public bool SaveConnections(IEnumerable<Connection> connections, IDbTransaction dbTransaction, ISecurityProvider provider, Guid? repositoryID = null)
        {
            var retValue = false;

            var connectionsList = connections.ToList();
            foreach (var connection in connectionsList)
            {
                bool exists;

                exists = ConnectionExists(connection.ID, dbTransaction);

                if (connection.ConnectionType == ConnectionType.Macro)
                {
                    InsertOverrideMacro(connection, dbTransaction, repositoryID, exists);
                }

                if (exists)
                {
                    UpdateConnection(connection, dbTransaction, provider, repositoryID);
                }
                else
                {
                    InsertConnection(connection, dbTransaction, provider, repositoryID);
                }

                retValue |= exists;
            }

            UpdateConnectionFolders(connectionsList, dbTransaction);
            return retValue;
        }

        public virtual void SaveDataSourceSettings(DataSourceSettings dataSourceSettings, IDbTransaction dbTransaction)
        {
            // The whole settings object is serialized to a string and passed as the single
            // "Settings" parameter.
            var dbCommandList = new List<IDbDataParameter>();
            var parameters = new[]
            {
                CreateParameter("Settings", SerializationManager.SaveObjectToString(dataSourceSettings))
            };
            dbCommandList.AddRange(parameters);

            // Without history, all rows are deleted and one row is inserted, so the table holds
            // only the latest settings. With history, each save appends a new row tagged with the
            // logged-in and Windows user names.
            if (!DataSourceManager.AllowDataSourceSettingsHistory)
            {
                ExecuteNonQuery(string.Format("DELETE FROM {0}DATA_SOURCE_SETTINGS; INSERT INTO {0}DATA_SOURCE_SETTINGS (SettingsState) VALUES (@Settings)", SQLTablePrefix),
                    dbTransaction, dbCommandList.ToArray());

                return;
            }

            dbCommandList.Add(CreateParameter("@LoggedUserName", ToDBString(SecurityManager.CurrentLoggedUserName)));
            dbCommandList.Add(CreateParameter("@CreatorUserName", ToDBString(SecurityManager.CurrentWindowsUserName)));

            ExecuteNonQuery(string.Format("INSERT INTO {0}DATA_SOURCE_SETTINGS ([{1}], [SettingsState], [Description], [DataSourceKeywords], [DataSourceType], [CreatorUserName], [LoggedUserName]) VALUES (@DataSourceID, @Settings, @Description, @DataSourceKeywords, @DataSourceType, @CreatorUserName, @LoggedUserName)", SQLTablePrefix, DataSourceIDColumn),
                dbTransaction, dbCommandList.ToArray());
        }

        #endregion Methods
    }
}
