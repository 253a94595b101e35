/*
 * Gives the rest of the program one logging service over two static classes: record-writing calls
 * for connections, VPNs, users, roles, repositories, debug and error messages and files go to
 * LogManager, while calls that view, comment on or close an existing ConnectionLogEntity go to
 * LogActions. No member adds logic or state; each returns what its target returns, and default
 * parameter values are declared here and passed on explicitly.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using System;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class LogService : ILogService
    {
        public string ServiceName => "Log";

        /// <summary>
        /// Goes to LogActions rather than LogManager, like the three View methods at the end.
        /// </summary>
        public void EditLogEntryComment(ConnectionLogEntity connectionLog)
        {
            LogActions.EditLogEntryComment(connectionLog);
        }

        public void FlagAsClosed(ConnectionLogEntity connectionLog)
        {
            LogActions.FlagAsClosed(connectionLog);
        }

        /// <summary>
        /// Returns the manager's string for the named property of the row; dateKind is passed
        /// through unchanged.
        /// </summary>
        public string GetLogPropertyToString(ConnectionLogEntity row, string dataPropertyName, ConnectionLogGridDateKind dateKind)
        {
            return LogManager.GetLogPropertyToString(row, dataPropertyName, dateKind);
        }

        public void LogConnectionCheckedIn(Connection connection)
        {
            LogManager.LogConnectionCheckedIn(connection);
        }

        /// <summary>
        /// expirationDate may be null, as its type allows, and is forwarded as given.
        /// </summary>
        public void LogConnectionCheckedOut(Connection connection, string comment, DateTime? expirationDate)
        {
            LogManager.LogConnectionCheckedOut(connection, comment, expirationDate);
        }

        /// <summary>
        /// Closed and opened events take info objects that bundle their details, unlike the
        /// connection-only methods around them.
        /// </summary>
        public void LogConnectionClosed(LogConnectionClosedInfo logConnectionClosedInfo)
        {
            LogManager.LogConnectionClosed(logConnectionClosedInfo);
        }

        public void LogConnectionInformation(Connection connection, string message)
        {
            LogManager.LogConnectionInformation(connection, message);
        }

        public void LogConnectionOpened(LogConnectionOpenedInfo logConnectionOpenedInfo)
        {
            LogManager.LogConnectionOpened(logConnectionOpenedInfo);
        }

        public void LogConnectionShortcutAdded(Connection connection)
        {
            LogManager.LogConnectionShortcutAdded(connection);
        }

        public void LogConnectionViewed(Connection connection, string message, string prompt, ConnectionLogMessage connectionLogMessage)
        {
            LogManager.LogConnectionViewed(connection, message, prompt, connectionLogMessage);
        }

        public void LogCredentialsSentToPlugin(Connection connection)
        {
            LogManager.LogCredentialsSentToPlugin(connection);
        }

        /// <summary>
        /// The exception overload takes no level; the string overload below defaults to
        /// DebugLevel.Debug.
        /// </summary>
        public void LogDebug(Exception exception)
        {
            LogManager.LogDebug(exception);
        }

        public void LogDebug(string message, DebugLevel level = DebugLevel.Debug)
        {
            LogManager.LogDebug(message, level);
        }

        /// <summary>
        /// Returns the manager's bool; the string overload below returns nothing.
        /// </summary>
        public bool LogError(Exception e)
        {
            return LogManager.LogError(e);
        }

        public void LogError(string error)
        {
            LogManager.LogError(error);
        }

        public void LogInfo(string message)
        {
            LogManager.LogInfo(message);
        }

        /// <summary>
        /// viaAgent defaults to false; the overload below takes the same details bundled in one
        /// info object.
        /// </summary>
        public void LogMacroScriptToolExecution(Connection connection, Connection scriptConnection, bool viaAgent = false)
        {
            LogManager.LogMacroScriptToolExecution(connection, scriptConnection, viaAgent);
        }

        public void LogMacroScriptToolExecution(LogMacroScriptToolExecutionInfo logMacroScriptToolExecutionInfo)
        {
            LogManager.LogMacroScriptToolExecution(logMacroScriptToolExecutionInfo);
        }

        /// <summary>
        /// Repository, role and user events each come in added, deleted and edited forms, one
        /// LogManager method per form.
        /// </summary>
        public void LogRepositoryAdded(RepositoryEntity repository)
        {
            LogManager.LogRepositoryAdded(repository);
        }

        public void LogRepositoryDeleted(RepositoryEntity repository)
        {
            LogManager.LogRepositoryDeleted(repository);
        }

        public void LogRepositoryEdited(RepositoryEntity repository)
        {
            LogManager.LogRepositoryEdited(repository);
        }

        public void LogRoleAdded(RoleEntity role)
        {
            LogManager.LogRoleAdded(role);
        }

        public void LogRoleDeleted(RoleEntity role)
        {
            LogManager.LogRoleDeleted(role);
        }

        public void LogRoleEdited(RoleEntity role)
        {
            LogManager.LogRoleEdited(role);
        }

        /// <summary>
        /// Like LogError, the exception overload returns the manager's bool and the string overload
        /// returns nothing.
        /// </summary>
        public bool LogSilentError(Exception e)
        {
            return LogManager.LogSilentError(e);
        }

        public void LogSilentError(string error)
        {
            LogManager.LogSilentError(error);
        }

        /// <summary>
        /// Has only an exception form and returns the manager's bool as is.
        /// </summary>
        public bool LogSilentErrorWithoutErrorHandling(Exception e)
        {
            return LogManager.LogSilentErrorWithoutErrorHandling(e);
        }

        /// <summary>
        /// LogToFile and WriteToFile both take a target path or file name plus text, and each goes
        /// to its own LogManager method.
        /// </summary>
        public void LogToFile(string path, string message)
        {
            LogManager.LogToFile(path, message);
        }

        /// <summary>
        /// details defaults to null and is forwarded as given.
        /// </summary>
        public void LogUserAdded(UserEntity user, string details = null)
        {
            LogManager.LogUserAdded(user, details);
        }

        public void LogUserDeleted(UserEntity user)
        {
            LogManager.LogUserDeleted(user);
        }

        public void LogUserEdited(UserEntity user)
        {
            LogManager.LogUserEdited(user);
        }

        /// <summary>
        /// VPN events use info objects in the same way as connection opened and closed events.
        /// </summary>
        public void LogVPNClosed(LogVPNClosedInfo logVPNClosedInfo)
        {
            LogManager.LogVPNClosed(logVPNClosedInfo);
        }

        public void LogVPNOpened(LogVPNOpenedInfo logVpnOpenedInfo)
        {
            LogManager.LogVPNOpened(logVpnOpenedInfo);
        }

        /// <summary>
        /// The three View methods pass the ConnectionLogEntity to LogActions, the same target as
        /// EditLogEntryComment and FlagAsClosed.
        /// </summary>
        public void ViewLogClosePrompt(ConnectionLogEntity connectionLog)
        {
            LogActions.ViewLogClosePrompt(connectionLog);
        }

        public void ViewLogEntry(ConnectionLogEntity connectionLog)
        {
            LogActions.ViewLogEntry(connectionLog);
        }

        public void ViewLogOpenPrompt(ConnectionLogEntity connectionLog)
        {
            LogActions.ViewLogOpenPrompt(connectionLog);
        }

        public void WriteToFile(string fileName, string text)
        {
            LogManager.WriteToFile(fileName, text);
        }
    }
}
