using System;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Log part of a data source: connection logs (opened, closed, VPN, macros), the administration audit, the server
    /// log, the version history of the entries and the session recordings. The Log* methods write through
    /// <c>InsertLog</c> when the data source supports logs.
    /// </summary>
    public class LogSubDataSource : SubDataSource
    {
        /// <summary>Server versions from which an RDM Server supports a log feature.</summary>
        protected static class LogSubDataSourceMinServerVersions
        {
            public const string DeleteLogs = "6.0.0.0";

            public const string InternalKeyNumber = "2019.1.0.0";

            public const string SessionRecording = "2019.2.0.0";
        }

        #region Capabilities

        public virtual bool IsAdministrationLogSupported
        {
            get { return false; }
        }

        public virtual bool IsDeleteLogSupported
        {
            get { return false; }
        }

        public virtual bool IsRemoteProfilerSupported
        {
            get { return false; }
        }

        public virtual bool IsServerLogSupported
        {
            get { return false; }
        }

        public virtual bool IsSessionRecordingSupported
        {
            get { return false; }
        }

        public virtual bool IsTicketNumberSupported
        {
            get { return false; }
        }

        public virtual bool IsVersionHistoryDeleteSupported
        {
            get { return false; }
        }

        public virtual bool IsVersionHistorySupported
        {
            get { return false; }
        }

        #endregion

        #region Writing logs

        public void LogAdministrationAudit(LogAdministrationAuditInfo info)
        {
            if (IsSupported && info != null)
                InsertLog(info);
        }

        public void LogConnection(LogConnectionInfo info, ConnectionLogMessage connectionLogMessage)
        {
            if (IsSupported && info != null)
                InsertLog(info, connectionLogMessage);
        }

        public void LogConnectionOpened(LogConnectionOpenedInfo info)
        {
            if (IsSupported && info != null)
                InsertLog(info);
        }

        public void LogMacroScriptToolExecution(LogMacroScriptToolExecutionInfo info)
        {
            if (IsSupported && info != null)
                InsertLog(info);
        }

        public void LogToServer(LogServerInfo info)
        {
            if (IsSupported && info != null)
                InsertLog(info);
        }

        public void LogVPNClosed(LogVPNClosedInfo info)
        {
            if (IsSupported && info != null)
                InsertLog(info);
        }

        public void LogVPNOpened(LogVPNOpenedInfo info)
        {
            if (IsSupported && info != null)
                InsertLog(info);
        }

        public virtual void LogConnectionClosed(LogConnectionClosedInfo info)
        {
        }

        public virtual void LogConnectionCheckedIn(LogConnectionCheckedInInfo info)
        {
        }

        public virtual void LogConnectionCheckedOut(LogConnectionCheckedOutInfo info)
        {
        }

        public virtual void UpdateLog(ConnectionLogEntity connectionLog)
        {
        }

        public virtual bool SaveRecording(SessionRecordingInfo info)
        {
            return false;
        }

        protected virtual void InsertLog(LogAdministrationAuditInfo info)
        {
        }

        protected virtual void InsertLog(LogConnectionInfo info, ConnectionLogMessage connectionLogMessage)
        {
        }

        protected virtual void InsertLog(LogConnectionOpenedInfo info)
        {
        }

        protected virtual void InsertLog(LogMacroScriptToolExecutionInfo info)
        {
        }

        protected virtual void InsertLog(LogServerInfo info)
        {
        }

        protected virtual void InsertLog(LogVPNClosedInfo info)
        {
        }

        protected virtual void InsertLog(LogVPNOpenedInfo info)
        {
        }

        #endregion

        #region Reading logs

        public virtual ConnectionLogEntity[] GetLog(LogFilter filter)
        {
            return new ConnectionLogEntity[0];
        }

        public virtual ConnectionLogEntity[] GetAdministrationLog(LogAdministrationFilter filter)
        {
            return new ConnectionLogEntity[0];
        }

        public virtual ConnectionLogEntity[] GetOpenedConnectionInfo(Guid connectionID)
        {
            return new ConnectionLogEntity[0];
        }

        public virtual ConnectionLogEntity[] GetOpenedConnections()
        {
            return new ConnectionLogEntity[0];
        }

        public virtual ConnectionLastUsageEntity[] GetConnectionLastUsageLog()
        {
            return new ConnectionLastUsageEntity[0];
        }

        public virtual LogMessageEntity[] GetServerLogs(LogServerFilter filter)
        {
            return new LogMessageEntity[0];
        }

        public virtual LoginAttemptEntity[] GetLoginAttempt(LoginAttemptFilterEntity filter)
        {
            return new LoginAttemptEntity[0];
        }

        public virtual SessionRecordingEpisodeEntity[] GetRecordingEpisodes(SessionRecordingFilter filter)
        {
            return new SessionRecordingEpisodeEntity[0];
        }

        public virtual string[] GetRemoteProfilerLogs()
        {
            return new string[0];
        }

        public virtual string[] GetGroupNames()
        {
            return new string[0];
        }

        public virtual string[] GetMachineNames()
        {
            return new string[0];
        }

        public virtual string[] GetUserNames()
        {
            return new string[0];
        }

        public virtual bool BackupLogs(DeleteConnectionLogFilter filter, string backupPath)
        {
            return false;
        }

        public virtual bool DeleteLogs(DeleteConnectionLogFilter filter)
        {
            return false;
        }

        #endregion

        #region Version history

        public virtual ConnectionHistoryEntity[] GetHistory(Guid connectionID)
        {
            return new ConnectionHistoryEntity[0];
        }

        public virtual ConnectionHistoryEntity[] GetHistoryDeleted()
        {
            return new ConnectionHistoryEntity[0];
        }

        public virtual string GetHistoryData(Guid connectionID, int historyID)
        {
            return null;
        }

        public virtual void DeleteHistory()
        {
        }

        public virtual void DeleteHistory(DateTime date)
        {
        }

        public virtual void DeleteHistory(Guid connectionID)
        {
        }

        public virtual void DeleteHistory(Guid connectionID, int historyID)
        {
        }

        public virtual void DeleteEntryHistory(DateTime date)
        {
        }

        public virtual void EntriesDeleteHistory()
        {
        }

        public virtual void EntriesDeleteHistory(Guid connectionID)
        {
        }

        #endregion

        #region Helpers

        protected string GetConnectionName(Connection connection)
        {
            return connection == null ? null : connection.Name;
        }

        protected string GetConnectionGroup(Connection connection)
        {
            return connection == null ? null : connection.Group;
        }

        /// <summary>The security group of the connection as a parameter value (DBNull when there is none).</summary>
        protected object GetSecurityGroup(Connection connection)
        {
            return connection == null ? DBNull.Value : ToDBGuid(connection.SecurityGroup);
        }

        /// <summary>The security group of the connection as a GUID text, null when there is none.</summary>
        protected string GetSecurityGroupAsGuid(Connection connection)
        {
            Guid guid;
            if (connection == null || !Guid.TryParse(connection.SecurityGroup, out guid) || guid == Guid.Empty)
                return null;

            return guid.ToString();
        }

        #endregion
    }
}
