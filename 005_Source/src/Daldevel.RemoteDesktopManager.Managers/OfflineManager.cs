using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Keeps the offline copy of the current data source (entries, settings, user, repositories, private vault),
    /// encrypted in the offline files of the data source, and lets the application work on it when the data source
    /// cannot be reached. The entries changed offline are marked (<see cref="OfflineAction"/>) and sent back when
    /// the changes are synchronized; the logs written offline are sent when the application goes online.
    /// </summary>
    public static class OfflineManager
    {
        private const string SettingsExtension = ".settings";
        private const string UserExtension = ".user";
        private const string PrivateConnectionsExtension = ".private";
        private const string PrivateConnectionsCacheIDExtension = ".privateid";
        private const string UserOverridesExtension = ".overrides";
        private const string EngineExtension = ".engine";
        // The extensions of a data source's offline files (null: the file without one).
        private static readonly string[] OfflineFileExtensions = new[] { null, SettingsExtension, UserExtension, PrivateConnectionsExtension, PrivateConnectionsCacheIDExtension, UserOverridesExtension, EngineExtension };

        private static readonly object _lock = new object();
        private static readonly Dictionary<Guid, Connection> _connections = new Dictionary<Guid, Connection>();
        private static readonly List<Action> _pendingLogs = new List<Action>();
        private static Guid? _cacheDataSourceID;
        private static Guid? _offlineDataSourceID;

        /// <summary>
        /// Occurs before the offline copy of a data source is saved.
        /// </summary>
        public static event Action<BaseConnectionDataSource> Saving;

        #region State

        /// <summary>
        /// Whether the application works on the offline copy of the current data source.
        /// </summary>
        public static bool IsOffline
        {
            get
            {
                var dataSource = DataSourceManager.DataSource;
                return dataSource != null && _offlineDataSourceID == dataSource.ID;
            }
        }

        public static bool IsGoingOffline { get; private set; }

        public static bool AllowOfflineEdit => AllowOffline(OfflineMode.ReadWrite);

        public static bool AllowExport => !IsOffline || AllowOfflineEdit;

        public static bool IsOnlineOrWritableOffline => !IsOffline || AllowOfflineEdit;

        public static bool HasOfflineChanges
        {
            get
            {
                lock (_lock)
                {
                    return _connections.Values.Any(c => c.OfflineAction != OfflineAction.None);
                }
            }
        }

        public static BaseOfflineEngine CurrentOfflineEngine => DataSourceManager.DataSource?.OfflineEngine;

        public static OfflineEngineType OfflineEngineType => OptionManager.Options.OfflineEngineType;

        /// <summary>
        /// The offline mode of the current data source: the most restrictive of the data source, its settings and the user security.
        /// </summary>
        public static OfflineMode OfflineMode => GetOfflineMode(DataSourceManager.DataSource);

        /// <summary>
        /// The password protecting the offline files, empty when they use the data source key.
        /// </summary>
        public static SecureString Password => OptionManager.Options.OfflinePassword;

        public static string PrivateConnectionCacheID => ReadText(DataSourceManager.DataSource, PrivateConnectionsCacheIDExtension);

        public static string PrivateConnections => ReadText(DataSourceManager.DataSource, PrivateConnectionsExtension);

        #endregion

        #region Modes

        public static bool AllowOffline(OfflineMode mode = OfflineMode.ReadOnly)
        {
            return AllowOffline(DataSourceManager.DataSource, mode);
        }

        /// <summary>
        /// Whether the data source may keep an offline copy for the specified use (cache, read, read and write).
        /// </summary>
        public static bool AllowOffline(BaseConnectionDataSource dataSource, OfflineMode mode)
        {
            if (dataSource == null || !dataSource.SupportOfflineMode)
            {
                return false;
            }

            return GetRank(GetOfflineMode(dataSource)) >= GetRank(mode);
        }

        /// <summary>
        /// Whether the data source has an offline copy it may use.
        /// </summary>
        public static bool OfflineModeAvailable(BaseConnectionDataSource dataSource)
        {
            return AllowOffline(dataSource, OfflineMode.ReadOnly) && File.Exists(OfflineFileName(dataSource));
        }

        public static void GoOffline(BaseConnectionDataSource dataSource, bool loadSecurity)
        {
            if (dataSource == null || IsOffline || GoOfflineDisabler.IsActive)
            {
                return;
            }

            IsGoingOffline = true;
            try
            {
                if (!OfflineModeAvailable(dataSource))
                {
                    LogManager.LogInfo("Offline mode not available for the data source " + dataSource.Name);
                    return;
                }

                _offlineDataSourceID = dataSource.ID;
                PreloadConnections(dataSource);
                if (loadSecurity)
                {
                    LoadSecurity(dataSource);
                }

                LogManager.LogInfo("Data source " + dataSource.Name + " is offline");
            }
            finally
            {
                IsGoingOffline = false;
            }
        }

        /// <summary>
        /// Goes offline after the data source failed, when its offline copy can be used.
        /// </summary>
        /// <returns>True when the application is now offline.</returns>
        public static bool GoOfflineFromException()
        {
            var dataSource = DataSourceManager.DataSource;
            if (!OfflineModeAvailable(dataSource))
            {
                return false;
            }

            GoOffline(dataSource, true);
            return IsOffline;
        }

        /// <summary>
        /// Leaves the offline mode and sends the logs written while offline.
        /// </summary>
        public static void GoOnline()
        {
            if (!IsOffline)
            {
                return;
            }

            _offlineDataSourceID = null;

            Action[] pendingLogs;
            lock (_lock)
            {
                pendingLogs = _pendingLogs.ToArray();
                _pendingLogs.Clear();
            }

            foreach (var log in pendingLogs)
            {
                log();
            }

            LogManager.LogInfo("Data source " + DataSourceManager.DataSource?.Name + " is online");
        }

        public static void ChangeOfflineSecurity(OfflineSecurity offlineSecurity, string offlinePassword, bool promptForPassword)
        {
            // Read the offline files with the current key before it changes.
            var contents = new List<Tuple<BaseConnectionDataSource, string, string>>();
            foreach (var offlineDataSource in OptionManager.Options.DataSourceList)
            {
                foreach (var extension in OfflineFileExtensions)
                {
                    try
                    {
                        var content = ReadText(offlineDataSource, extension);
                        if (content != null)
                        {
                            contents.Add(Tuple.Create(offlineDataSource, extension, content));
                        }
                    }
                    catch (Exception e)
                    {
                        LogManager.LogSilentError(e);
                    }
                }
            }

            RepositoryEntity[] repositories = null;
            try
            {
                repositories = File.Exists(FileManager.RepositoriesFileName) ? GetOfflineRepositories() : null;
            }
            catch (Exception e)
            {
                LogManager.LogSilentError(e);
            }

            OptionManager.Options.OfflineSecurity = offlineSecurity;
            OptionManager.Options.OfflinePassword = ToSecureString(promptForPassword ? string.Empty : offlinePassword);
            OptionManager.SaveOptions(false);

            foreach (var content in contents)
            {
                WriteText(content.Item1, content.Item2, content.Item3);
            }

            if (repositories != null)
            {
                SaveOfflineRepositories(repositories);
            }

            // Encrypt the offline copy with the new key.
            var dataSource = DataSourceManager.DataSource;
            if (dataSource != null && _cacheDataSourceID == dataSource.ID)
            {
                Save(dataSource);
            }
        }

        #endregion

        #region Offline copy

        /// <summary>
        /// Forgets the entries kept for the data source; also deletes its offline files when <paramref name="deleteFiles"/> is true.
        /// </summary>
        public static void Clear(BaseConnectionDataSource dataSource, bool deleteFiles)
        {
            lock (_lock)
            {
                _connections.Clear();
                _cacheDataSourceID = dataSource?.ID;
            }

            if (deleteFiles)
            {
                DeleteOfflineFiles(dataSource, null);
            }
        }

        public static void ClearAllOfflineFiles()
        {
            foreach (var dataSource in OptionManager.Options.DataSourceList)
            {
                DeleteOfflineFiles(dataSource, null);
            }

            lock (_lock)
            {
                _connections.Clear();
            }
        }

        /// <summary>
        /// Deletes the offline files of the data source, reporting each file deleted.
        /// </summary>
        public static bool ClearCache(BaseConnectionDataSource dataSource, Action<string> report)
        {
            if (dataSource == null)
            {
                return false;
            }

            Clear(dataSource, false);
            return DeleteOfflineFiles(dataSource, report);
        }

        public static void ClearOfflineFile(BaseConnectionDataSource dataSource)
        {
            var fileName = OfflineFileName(dataSource);
            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }

        /// <summary>
        /// The connection string of the offline copy.
        /// </summary>
        public static string ConnectionString(BaseConnectionDataSource dataSource)
        {
            return "Data Source=" + OfflineFileName(dataSource);
        }

        /// <summary>
        /// Checks that the offline copy of the data source can be read.
        /// </summary>
        public static bool DiagnoseOfflineCache(BaseConnectionDataSource dataSource)
        {
            try
            {
                return ReadConnections(dataSource) != null;
            }
            catch (Exception e)
            {
                LogManager.LogSilentError(e);
                return false;
            }
        }

        public static BaseOfflineEngine GetOfflineEngine(BaseConnectionDataSource dataSource)
        {
            return dataSource?.OfflineEngine;
        }

        public static string OfflineFileName(BaseConnectionDataSource dataSource)
        {
            return dataSource == null ? null : FileManager.GetOfflineFileName(dataSource);
        }

        public static long OfflineFileSize(BaseConnectionDataSource dataSource)
        {
            return Daldevel.Utils.FileUtils.GetFileSize(OfflineFileName(dataSource));
        }

        /// <summary>
        /// Saves the offline copy of the data source: the entries kept, its settings and the current user.
        /// </summary>
        public static void Save(BaseConnectionDataSource dataSource)
        {
            if (dataSource == null || !AllowOffline(dataSource, OfflineMode.Cache))
            {
                return;
            }

            Saving?.Invoke(dataSource);

            Connection[] connections = null;
            lock (_lock)
            {
                if (_cacheDataSourceID == dataSource.ID)
                {
                    connections = _connections.Values.ToArray();
                }
            }

            try
            {
                if (connections != null)
                {
                    WriteObject(dataSource, null, connections);
                }

                var settings = dataSource == DataSourceManager.DataSource ? DataSourceManager.DataSourceSettings : null;
                if (settings != null)
                {
                    WriteObject(dataSource, SettingsExtension, settings);
                }

                var user = SecurityManager.GetCurrentLoggedInUser();
                if (user != null && !IsOffline)
                {
                    WriteObject(dataSource, UserExtension, user);
                }

                // The stamp of the entries saved and the user, to check them and log in at the next offline session.
                var engine = dataSource.OfflineEngine;
                Guid cacheID;
                engine.CacheID = Guid.TryParse(dataSource.ConnectionCacheID, out cacheID) ? cacheID : Guid.Empty;
                engine.Version = dataSource.ConnectionCacheVersion;
                engine.SavedOn = DateTime.Now;
                engine.ExpirationDays = settings != null ? settings.OfflineModeExpiration : engine.ExpirationDays;
                if (user != null && !IsOffline)
                {
                    engine.User = user;
                }

                WriteObject(dataSource, EngineExtension, engine);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                LogManager.LogSilentError(e);
            }
        }

        /// <summary>
        /// Reads the entries of the offline copy and keeps them.
        /// </summary>
        public static IEnumerable<Connection> PreloadConnections(BaseConnectionDataSource dataSource)
        {
            var connections = ReadConnections(dataSource) ?? new Connection[0];
            lock (_lock)
            {
                _connections.Clear();
                _cacheDataSourceID = dataSource?.ID;
                foreach (var connection in connections)
                {
                    _connections[connection.ID] = connection;
                }
            }

            return connections;
        }

        public static DataSourceSettings GetDataSourceSettings(BaseConnectionDataSource dataSource)
        {
            return ReadObject<DataSourceSettings>(dataSource, SettingsExtension);
        }

        /// <summary>
        /// The folders of the offline copy protected by a security group.
        /// </summary>
        public static Connection[] GetSecureConnectionGroups()
        {
            lock (_lock)
            {
                return _connections.Values.Where(c => c.ConnectionType == ConnectionType.Group && !c.SecurityGroupInherited).ToArray();
            }
        }

        /// <summary>
        /// Keeps the entry in the offline copy (the data source is the current one when null).
        /// </summary>
        public static void Merge(Connection connection, BaseConnectionDataSource dataSource)
        {
            if (connection == null)
            {
                return;
            }

            var dataSourceID = (dataSource ?? DataSourceManager.DataSource)?.ID;
            lock (_lock)
            {
                if (_cacheDataSourceID != dataSourceID)
                {
                    _connections.Clear();
                    _cacheDataSourceID = dataSourceID;
                }

                _connections[connection.ID] = connection;
            }
        }

        /// <summary>
        /// Keeps an entry changed offline and saves the offline copy.
        /// </summary>
        public static void AddOrUpdate(Connection connection, BaseConnectionDataSource dataSource)
        {
            Merge(connection, dataSource);
            Save(dataSource ?? DataSourceManager.DataSource);
        }

        public static void RemoveConnection(BaseConnectionDataSource dataSource, Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            lock (_lock)
            {
                _connections.Remove(connection.ID);
            }

            Save(dataSource);
        }

        public static List<OfflineChange> GetOfflineEdits(BaseConnectionDataSource dataSource)
        {
            lock (_lock)
            {
                if (dataSource != null && _cacheDataSourceID != dataSource.ID)
                {
                    return new List<OfflineChange>();
                }

                return _connections.Values
                    .Where(c => c.OfflineAction != OfflineAction.None)
                    .Select(c => new OfflineChange { Connection = c, OfflineAction = c.OfflineAction })
                    .ToList();
            }
        }

        /// <summary>
        /// Sends the entries changed offline to the current data source, then clears their marks.
        /// </summary>
        /// <param name="changes">The changes.</param>
        /// <param name="saveOfflineCopy">Saves the offline copy once the changes are sent.</param>
        public static void SyncOfflineChanges(List<OfflineChange> changes, bool saveOfflineCopy)
        {
            var dataSource = DataSourceManager.DataSource;
            if (changes == null || dataSource == null || IsOffline)
            {
                return;
            }

            foreach (var change in changes)
            {
                var connection = change.Connection;
                if (change.OfflineAction == OfflineAction.Delete)
                {
                    dataSource.DeleteConnection(connection);
                    lock (_lock)
                    {
                        _connections.Remove(connection.ID);
                    }

                    continue;
                }

                connection.OfflineAction = OfflineAction.None;
                dataSource.SaveConnection(connection);
            }

            if (saveOfflineCopy)
            {
                Save(dataSource);
            }
        }

        #endregion

        #region Security and private vault

        /// <summary>
        /// Loads, for the security, the user saved with the offline copy.
        /// </summary>
        /// <returns>False when the offline copy has no user.</returns>
        public static bool LoadSecurity(BaseConnectionDataSource dataSource)
        {
            return SecurityManager.SetCurrentUser(GetOfflineUser(dataSource));
        }

        public static RepositoryEntity[] GetOfflineRepositories()
        {
            var fileName = FileManager.RepositoriesFileName;
            if (!File.Exists(fileName))
            {
                return new RepositoryEntity[0];
            }

            return SerializationManager.LoadObjectFromString<RepositoryEntity[]>(Decrypt(DataSourceManager.DataSource, File.ReadAllText(fileName))) ?? new RepositoryEntity[0];
        }

        public static void SaveOfflineRepositories(RepositoryEntity[] entities)
        {
            var fileName = FileManager.RepositoriesFileName;
            Daldevel.Utils.FileUtils.SaveStringToFile(fileName, Encrypt(DataSourceManager.DataSource, SerializationManager.SaveObjectToString(entities ?? new RepositoryEntity[0])));
        }

        public static bool CompareCacheID(string cacheID1, string cacheID2)
        {
            return !string.IsNullOrEmpty(cacheID1) && string.Equals(cacheID1, cacheID2, StringComparison.OrdinalIgnoreCase);
        }

        public static void SetPrivateConnections(string content, string cacheID)
        {
            var dataSource = DataSourceManager.DataSource;
            WriteText(dataSource, PrivateConnectionsExtension, content);
            WriteText(dataSource, PrivateConnectionsCacheIDExtension, cacheID);
        }

        public static void SetUserOverrides(string content)
        {
            WriteText(DataSourceManager.DataSource, UserOverridesExtension, content);
        }

        /// <summary>
        /// The state saved with the offline copy of the data source, null when there is none.
        /// </summary>
        public static OfflineEngine ReadOfflineEngine(BaseConnectionDataSource dataSource)
        {
            try
            {
                return ReadObject<OfflineEngine>(dataSource, EngineExtension);
            }
            catch (Exception e)
            {
                LogManager.LogSilentError(e);
                return null;
            }
        }

        internal static UserEntity GetOfflineUser(BaseConnectionDataSource dataSource)
        {
            try
            {
                return ReadObject<UserEntity>(dataSource, UserExtension);
            }
            catch (Exception e)
            {
                LogManager.LogSilentError(e);
                return null;
            }
        }

        #endregion

        #region Logs written offline

        public static void LogConnectionClosed(LogConnectionClosedInfo info)
        {
            AddPendingLog(() => LogManager.LogConnectionClosed(info));
        }

        public static void LogConnectionInformation(Connection connection, string dataSourceID, string message)
        {
            AddPendingLog(() =>
            {
                if (string.IsNullOrEmpty(dataSourceID) || string.Equals(dataSourceID, DataSourceManager.DataSourceID, StringComparison.OrdinalIgnoreCase))
                {
                    LogManager.LogConnectionInformation(connection, message);
                }
            });
        }

        public static void LogConnectionOpened(LogConnectionOpenedInfo info)
        {
            AddPendingLog(() => LogManager.LogConnectionOpened(info));
        }

        public static void LogCredentialsSentToPlugin(LogCredentialsSentToPluginInfo info)
        {
            AddPendingLog(() => LogManager.LogCredentialsSentToPlugin(info?.Connection));
        }

        public static void LogMacroScriptToolExecution(LogMacroScriptToolExecutionInfo info)
        {
            AddPendingLog(() => LogManager.LogMacroScriptToolExecution(info));
        }

        public static void LogVPNClosed(LogVPNClosedInfo info)
        {
            AddPendingLog(() => LogManager.LogVPNClosed(info));
        }

        public static void LogVPNOpened(LogVPNOpenedInfo info)
        {
            AddPendingLog(() => LogManager.LogVPNOpened(info));
        }

        #endregion

        #region Private

        private static void AddPendingLog(Action log)
        {
            lock (_lock)
            {
                _pendingLogs.Add(log);
            }
        }

        private static OfflineMode GetOfflineMode(BaseConnectionDataSource dataSource)
        {
            if (dataSource == null)
            {
                return OfflineMode.Disabled;
            }

            var modes = new List<OfflineMode> { dataSource.OfflineMode };
            var settings = dataSource == DataSourceManager.DataSource ? DataSourceManager.DataSourceSettings : null;
            if (settings != null)
            {
                modes.Add(settings.OfflineMode);
            }

            var customSecurity = SecurityManager.CustomSecurity;
            if (customSecurity != null)
            {
                modes.Add(customSecurity.OfflineMode);
            }

            var constraints = modes.Where(m => GetRank(m) >= 0).ToList();
            return constraints.Count == 0 ? OfflineMode.Disabled : constraints.OrderBy(GetRank).First();
        }

        /// <summary>
        /// 0 no offline copy, 1 cache only, 2 read, 3 read and write; -1 inherits the mode of the settings.
        /// </summary>
        private static int GetRank(OfflineMode mode)
        {
            switch (mode)
            {
                case OfflineMode.Default:
                    return -1;
                case OfflineMode.Cache:
                case OfflineMode.AdministratorRequest:
                    return 1;
                case OfflineMode.ReadOnly:
                    return 2;
                case OfflineMode.ReadWrite:
                    return 3;
                default:
                    return 0;
            }
        }

        private static Connection[] ReadConnections(BaseConnectionDataSource dataSource)
        {
            return ReadObject<Connection[]>(dataSource, null);
        }

        private static string GetFileName(BaseConnectionDataSource dataSource, string extension)
        {
            return FileManager.GetOfflineFileName(dataSource, extension);
        }

        private static T ReadObject<T>(BaseConnectionDataSource dataSource, string extension)
        {
            var content = ReadText(dataSource, extension);
            return string.IsNullOrEmpty(content) ? default(T) : SerializationManager.LoadObjectFromString<T>(content);
        }

        private static void WriteObject(BaseConnectionDataSource dataSource, string extension, object value)
        {
            WriteText(dataSource, extension, SerializationManager.SaveObjectToString(value));
        }

        private static string ReadText(BaseConnectionDataSource dataSource, string extension)
        {
            if (dataSource == null)
            {
                return null;
            }

            var fileName = GetFileName(dataSource, extension);
            return File.Exists(fileName) ? Decrypt(dataSource, File.ReadAllText(fileName)) : null;
        }

        private static void WriteText(BaseConnectionDataSource dataSource, string extension, string content)
        {
            if (dataSource == null)
            {
                return;
            }

            Daldevel.Utils.FileUtils.SaveStringToFile(GetFileName(dataSource, extension), Encrypt(dataSource, content ?? string.Empty));
        }

        /// <summary>
        /// The offline files are encrypted with the offline password, or with the data source key when there is none.
        /// </summary>
        private static string GetPassPhrase(BaseConnectionDataSource dataSource)
        {
            var password = new NetworkCredential(string.Empty, Password ?? new SecureString()).Password;
            return string.IsNullOrEmpty(password) ? "Offline." + dataSource?.ID : password;
        }

        private static string Encrypt(BaseConnectionDataSource dataSource, string content)
        {
            return EncryptionManager.EncryptWithSalt(content, GetPassPhrase(dataSource), dataSource?.ID.ToString());
        }

        private static string Decrypt(BaseConnectionDataSource dataSource, string content)
        {
            return EncryptionManager.DecryptWithSalt(content, GetPassPhrase(dataSource), dataSource?.ID.ToString());
        }

        private static bool DeleteOfflineFiles(BaseConnectionDataSource dataSource, Action<string> report)
        {
            if (dataSource == null)
            {
                return false;
            }

            var result = true;
            foreach (var extension in OfflineFileExtensions)
            {
                var fileName = GetFileName(dataSource, extension);
                if (!File.Exists(fileName))
                {
                    continue;
                }

                try
                {
                    File.Delete(fileName);
                    report?.Invoke(fileName);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    LogManager.LogSilentError(e);
                    result = false;
                }
            }

            return result;
        }

        private static SecureString ToSecureString(string value)
        {
            var result = new SecureString();
            foreach (var c in value ?? string.Empty)
            {
                result.AppendChar(c);
            }

            result.MakeReadOnly();
            return result;
        }

        #endregion
    }
}
