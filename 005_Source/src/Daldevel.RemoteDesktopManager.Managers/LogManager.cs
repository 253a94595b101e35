using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Writes the application log (errors and debug traces, in the log files of the application)
    /// and the connection log (in the log of the current data source, or in the local connection log
    /// file when the data source has none).
    /// </summary>
    public static class LogManager
    {
        private static readonly object _fileLock = new object();

        #region Application log

        /// <summary>
        /// Writes an exception in the debug log when the debug log is enabled, or when <paramref name="turnOn"/> forces it.
        /// </summary>
        /// <returns>True when the exception has been written.</returns>
        public static bool LogDebug(Exception exception, bool turnOn = false)
        {
            if (exception == null)
            {
                return false;
            }

            return LogDebug(exception.GetType().Name + ": " + exception.Message + Environment.NewLine + exception.StackTrace, DebugLevel.Debug, turnOn);
        }

        /// <summary>
        /// Writes a message in the debug log.
        /// </summary>
        public static bool LogDebug(string message, bool turnOn)
        {
            return LogDebug(message, DebugLevel.Debug, turnOn);
        }

        /// <summary>
        /// Writes a message in the debug log when the options enable the specified debug level, or when <paramref name="turnOn"/> forces it.
        /// </summary>
        /// <returns>True when the message has been written.</returns>
        public static bool LogDebug(string message, DebugLevel debugLevel = DebugLevel.Debug, bool turnOn = false)
        {
            if (message == null)
            {
                return false;
            }

            if (!turnOn && !IsDebugLevel(debugLevel))
            {
                return false;
            }

            return AppendLine(GetFileName(() => FileManager.LogDebugFileName), "[" + debugLevel + "] " + message);
        }

        /// <summary>
        /// Writes an error in the application log and shows it to the user.
        /// </summary>
        /// <returns>True when the error has been written.</returns>
        public static bool LogError(Exception exception)
        {
            if (exception == null)
            {
                return false;
            }

            var logged = LogSilentError(exception);
            ShowError(exception.Message);
            return logged;
        }

        /// <summary>
        /// Writes an error message in the application log and shows it to the user.
        /// </summary>
        public static void LogError(string error)
        {
            LogSilentError(error);
            ShowError(error);
        }

        /// <summary>
        /// Writes a message in the application log.
        /// </summary>
        public static void LogInfo(string message)
        {
            if (message == null)
            {
                return;
            }

            AppendLine(GetFileName(() => FileManager.LogFileName), "[Info] " + message);
        }

        /// <summary>
        /// Writes an error, with its inner exceptions, in the application log without telling the user.
        /// </summary>
        /// <returns>True when the error has been written.</returns>
        public static bool LogSilentError(Exception exception)
        {
            if (exception == null)
            {
                return false;
            }

            return AppendLine(GetFileName(() => FileManager.LogFileName), "[Error] " + ErrorManager.BuildErrorDetails(exception).Replace("<br>", Environment.NewLine));
        }

        /// <summary>
        /// Writes an error message in the application log without telling the user.
        /// </summary>
        public static void LogSilentError(string error)
        {
            if (error == null)
            {
                return;
            }

            AppendLine(GetFileName(() => FileManager.LogFileName), "[Error] " + error);
        }

        /// <summary>
        /// Writes only the exception itself (no inner exception processing) in the application log.
        /// </summary>
        /// <returns>True when the error has been written.</returns>
        public static bool LogSilentErrorWithoutErrorHandling(Exception exception)
        {
            if (exception == null)
            {
                return false;
            }

            return AppendLine(GetFileName(() => FileManager.LogFileName), "[Error] " + exception.GetType().Name + ": " + exception.Message + Environment.NewLine + exception.StackTrace);
        }

        /// <summary>
        /// Appends a time stamped line to the specified file.
        /// </summary>
        public static void LogToFile(string path, string message)
        {
            AppendLine(path, message);
        }

        /// <summary>
        /// Writes the text in the specified file, replacing its content.
        /// </summary>
        public static void WriteToFile(string fileName, string text)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            try
            {
                lock (_fileLock)
                {
                    CreateDirectoryFor(fileName);
                    File.WriteAllText(fileName, text ?? string.Empty, Encoding.UTF8);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        #endregion

        #region Connection log

        /// <summary>
        /// Returns the value of a column of the connection log grid as text.
        /// </summary>
        public static string GetLogPropertyToString(ConnectionLogEntity row, string dataPropertyName, ConnectionLogGridDateKind dateKind)
        {
            if (row == null || string.IsNullOrEmpty(dataPropertyName))
            {
                return string.Empty;
            }

            var property = row.GetType().GetProperty(dataPropertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property == null)
            {
                return string.Empty;
            }

            var value = property.GetValue(row, null);
            if (value == null)
            {
                return string.Empty;
            }

            if (value is DateTime dateTime)
            {
                return dateTime.ToString(FormatManager.GetDateTimeFormat(false, false), CultureInfo.CurrentCulture);
            }

            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        public static void LogConnectionAdded(Connection connection)
        {
            LogConnection(connection, ConnectionLogMessage.Added, "Entry added", null, true);
        }

        public static void LogConnectionCheckedIn(Connection connection)
        {
            LogConnection(connection, ConnectionLogMessage.CheckIn, "Entry checked in", null, true);
        }

        public static void LogConnectionCheckedOut(Connection connection, string comment, DateTime? expirationDate)
        {
            var message = expirationDate.HasValue
                ? "Entry checked out until " + expirationDate.Value.ToString(FormatManager.GetDateTimeFormat(false, false), CultureInfo.CurrentCulture)
                : "Entry checked out";

            LogConnection(connection, ConnectionLogMessage.CheckOut, message, comment, true);
        }

        public static void LogConnectionClosed(LogConnectionClosedInfo info)
        {
            LogConnectionClosed(info, true);
        }

        /// <summary>
        /// Closes the log entry of an opened session.
        /// </summary>
        /// <param name="info">The close information.</param>
        /// <param name="handleException">False to let the data source errors reach the caller.</param>
        public static void LogConnectionClosed(LogConnectionClosedInfo info, bool handleException)
        {
            if (info == null)
            {
                return;
            }

            if (OfflineManager.IsOffline)
            {
                OfflineManager.LogConnectionClosed(info);
                return;
            }

            Execute(log => log.LogConnectionClosed(info), handleException, () => "Closed session log " + info.ResultID);
        }

        /// <summary>
        /// Closes the opened log entries of a connection, when the user chooses to ignore them.
        /// </summary>
        public static void LogConnectionClosedManual(Guid connectionID)
        {
            var log = GetDataSourceLog();
            if (log == null || OfflineManager.IsOffline)
            {
                return;
            }

            ConnectionLogEntity[] openedLogs;
            try
            {
                openedLogs = log.GetOpenedConnectionInfo(connectionID);
            }
            catch (Exception e)
            {
                LogSilentError(e);
                return;
            }

            if (openedLogs == null)
            {
                return;
            }

            foreach (var openedLog in openedLogs)
            {
                var info = new LogConnectionClosedInfo(openedLog.ID.ToString(), DataSourceManager.DataSourceID, openedLog.RepositoryID?.ToString(), null, "Closed manually", false, default);
                LogConnectionClosed(info, true);
            }
        }

        public static void LogConnectionDeleted(Connection connection)
        {
            LogConnection(connection, ConnectionLogMessage.Deleted, "Entry deleted", null, true);
        }

        public static void LogConnectionEdited(Connection connection)
        {
            LogConnection(connection, ConnectionLogMessage.Edited, "Entry edited", null, true);
        }

        /// <summary>
        /// Writes the history version reset of the connections in the application log.
        /// </summary>
        public static void LogConnectionHistoryVersionReset()
        {
            LogInfo("Connection history version reset by " + SecurityManager.CurrentLoggedUserName);
        }

        public static void LogConnectionInformation(Connection connection, string message)
        {
            LogConnectionInformation(connection, message, true);
        }

        public static void LogConnectionInformation(Connection connection, string message, bool handleException)
        {
            LogConnection(connection, ConnectionLogMessage.Information, message, null, handleException);
        }

        public static void LogConnectionOpened(LogConnectionOpenedInfo info)
        {
            if (info == null)
            {
                return;
            }

            if (OfflineManager.IsOffline)
            {
                OfflineManager.LogConnectionOpened(info);
                return;
            }

            Execute(log => log.LogConnectionOpened(info), true, () => FormatConnectionLine(info.Connection, ConnectionLogMessage.Opened, info.Message, info.Comment));
        }

        public static void LogConnectionPasswordChanged(Connection connection)
        {
            LogConnection(connection, ConnectionLogMessage.PasswordChanged, "Password changed", null, true);
        }

        public static void LogConnectionPermissionsChanged(Connection connection)
        {
            LogConnection(connection, ConnectionLogMessage.PermissionsChanged, "Permissions changed", null, true);
        }

        public static void LogConnectionShortcutAdded(Connection connection)
        {
            LogConnection(connection, ConnectionLogMessage.ShortcutAdded, "Shortcut added", null, true);
        }

        public static void LogConnectionShortcutDeleted(Connection connection)
        {
            LogConnection(connection, ConnectionLogMessage.ShortcutDeleted, "Shortcut deleted", null, true);
        }

        /// <summary>
        /// Logs that a sensitive information of the connection has been viewed or copied.
        /// </summary>
        public static void LogConnectionViewed(Connection connection, string message, string prompt, ConnectionLogMessage connectionLogMessage)
        {
            LogConnection(connection, connectionLogMessage, message, prompt, true);
        }

        public static void LogCredentialsSentToPlugin(Connection connection)
        {
            LogConnection(connection, ConnectionLogMessage.CredentialsSentToPlugin, "Credentials sent to plugin", null, true);
        }

        public static void LogLicenseAdded(DataSourceLicense license)
        {
            LogAdministration(ConnectionLogMessage.LicenseAdded, license?.Serial);
        }

        public static void LogMacroScriptToolExecution(Connection connection, Connection scriptConnection, bool viaAgent)
        {
            if (connection == null || scriptConnection == null)
            {
                return;
            }

            LogMacroScriptToolExecution(new LogMacroScriptToolExecutionInfo
            {
                Connection = connection,
                RepositoryID = connection.RepositoryID,
                Message = scriptConnection.Name + (viaAgent ? " (agent)" : string.Empty),
                StartDateTime = DateTime.Now,
                StartDateTimeUtc = DateTime.UtcNow
            });
        }

        public static void LogMacroScriptToolExecution(LogMacroScriptToolExecutionInfo info)
        {
            if (info == null)
            {
                return;
            }

            if (OfflineManager.IsOffline)
            {
                OfflineManager.LogMacroScriptToolExecution(info);
                return;
            }

            Execute(log => log.LogMacroScriptToolExecution(info), true, () => FormatConnectionLine(info.Connection, ConnectionLogMessage.MacroScriptToolExecution, info.Message, info.Comment));
        }

        public static void LogRepositoryAdded(RepositoryEntity repository)
        {
            LogAdministration(ConnectionLogMessage.RepositoryAdded, repository?.Name);
        }

        public static void LogRepositoryDeleted(RepositoryEntity repository)
        {
            LogAdministration(ConnectionLogMessage.RepositoryDeleted, repository?.Name);
        }

        public static void LogRepositoryEdited(RepositoryEntity repository)
        {
            LogAdministration(ConnectionLogMessage.RepositoryModified, repository?.Name);
        }

        public static void LogRoleAdded(RoleEntity role)
        {
            LogAdministration(ConnectionLogMessage.RoleAdded, role?.UserSecurity?.Name);
        }

        public static void LogRoleDeleted(RoleEntity role)
        {
            LogAdministration(ConnectionLogMessage.RoleDestroyed, role?.UserSecurity?.Name);
        }

        public static void LogRoleEdited(RoleEntity role)
        {
            LogAdministration(ConnectionLogMessage.RoleChanged, role?.UserSecurity?.Name);
        }

        public static void LogUserAdded(UserEntity user, string details)
        {
            LogAdministration(ConnectionLogMessage.UserAdded, user?.UserSecurity?.Name, details);
        }

        public static void LogUserDeleted(UserEntity user)
        {
            LogAdministration(ConnectionLogMessage.UserDeleted, user?.UserSecurity?.Name);
        }

        public static void LogUserEdited(UserEntity user)
        {
            LogAdministration(ConnectionLogMessage.UserModify, user?.UserSecurity?.Name);
        }

        public static void LogVPNClosed(Connection owner, Connection vpnConnection)
        {
            if (owner == null)
            {
                return;
            }

            LogVPNClosed(new LogVPNClosedInfo
            {
                Connection = owner,
                RepositoryID = owner.RepositoryID,
                Message = vpnConnection?.Name,
                StartDateTime = DateTime.Now,
                StartDateTimeUtc = DateTime.UtcNow,
                EndDateTime = DateTime.Now,
                EndDateTimeUtc = DateTime.UtcNow
            });
        }

        public static void LogVPNClosed(LogVPNClosedInfo info)
        {
            if (info == null)
            {
                return;
            }

            if (OfflineManager.IsOffline)
            {
                OfflineManager.LogVPNClosed(info);
                return;
            }

            Execute(log => log.LogVPNClosed(info), true, () => FormatConnectionLine(info.Connection, ConnectionLogMessage.VPNClosed, info.Message, info.Comment));
        }

        public static void LogVPNOpened(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            LogVPNOpened(new LogVPNOpenedInfo
            {
                Connection = connection,
                RepositoryID = connection.RepositoryID,
                Message = connection.Name,
                StartDateTime = DateTime.Now,
                StartDateTimeUtc = DateTime.UtcNow
            });
        }

        public static void LogVPNOpened(LogVPNOpenedInfo info)
        {
            if (info == null)
            {
                return;
            }

            if (OfflineManager.IsOffline)
            {
                OfflineManager.LogVPNOpened(info);
                return;
            }

            Execute(log => log.LogVPNOpened(info), true, () => FormatConnectionLine(info.Connection, ConnectionLogMessage.VPNOpened, info.Message, info.Comment));
        }

        #endregion

        #region Private

        private static void LogConnection(Connection connection, ConnectionLogMessage connectionLogMessage, string message, string prompt, bool handleException)
        {
            if (connection == null)
            {
                return;
            }

            var info = new LogConnectionInfo
            {
                Connection = connection,
                RepositoryID = connection.RepositoryID,
                Message = message,
                Prompt = prompt,
                StartDateTime = DateTime.Now,
                StartDateTimeUtc = DateTime.UtcNow,
                HandleException = handleException
            };

            if (OfflineManager.IsOffline)
            {
                OfflineManager.LogConnectionInformation(connection, DataSourceManager.DataSourceID, message);
                return;
            }

            Execute(log => log.LogConnection(info, connectionLogMessage), handleException, () => FormatConnectionLine(connection, connectionLogMessage, message, prompt));
        }

        private static void LogAdministration(ConnectionLogMessage connectionLogMessage, string name, string details = null)
        {
            var info = details == null
                ? new LogAdministrationAuditInfo(DataSourceManager.DataSourceID, connectionLogMessage, name)
                : new LogAdministrationAuditInfo(DataSourceManager.DataSourceID, connectionLogMessage, name, details);

            Execute(log => log.LogAdministrationAudit(info), true, () => connectionLogMessage + "\t" + name + (details == null ? string.Empty : "\t" + details));
        }

        /// <summary>
        /// Writes in the log of the current data source, or in the local connection log file when the data source has no log.
        /// </summary>
        private static void Execute(Action<LogSubDataSource> action, bool handleException, Func<string> localLine)
        {
            var log = GetDataSourceLog();
            if (log == null)
            {
                AppendLine(GetFileName(() => FileManager.ConnectionLogFileName), localLine());
                return;
            }

            try
            {
                action(log);
            }
            catch (Exception e)
            {
                if (!handleException)
                {
                    throw;
                }

                LogSilentError(e);
            }
        }

        private static LogSubDataSource GetDataSourceLog()
        {
            var dataSource = DataSourceManager.DataSource;
            if (dataSource == null || dataSource.Log == null || !dataSource.Log.IsSupported)
            {
                return null;
            }

            return dataSource.Log;
        }

        private static string FormatConnectionLine(Connection connection, ConnectionLogMessage connectionLogMessage, string message, string comment)
        {
            return connectionLogMessage + "\t" + connection?.Name + "\t" + connection?.ID + "\t" + SecurityManager.CurrentLoggedUserName + "\t" + message + (string.IsNullOrEmpty(comment) ? string.Empty : "\t" + comment);
        }

        private static bool IsDebugLevel(DebugLevel debugLevel)
        {
            try
            {
                return OptionManager.Options != null && OptionManager.Options.IsDebugLevel(debugLevel);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string GetFileName(Func<string> fileName)
        {
            try
            {
                return fileName();
            }
            catch (Exception)
            {
                // The options or the application folders are not available yet.
                return null;
            }
        }

        private static bool AppendLine(string fileName, string message)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            var line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + message + Environment.NewLine;

            try
            {
                lock (_fileLock)
                {
                    CreateDirectoryFor(fileName);
                    File.AppendAllText(fileName, line, Encoding.UTF8);
                }

                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        private static void CreateDirectoryFor(string fileName)
        {
            var directory = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }

        private static void ShowError(string message)
        {
            try
            {
                Kernel.UIService.ShowErrorMessage(message, false);
            }
            catch (Exception e)
            {
                LogSilentErrorWithoutErrorHandling(e);
            }
        }

        #endregion
    }
}
