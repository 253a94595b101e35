/*
 * Routes every log read, write and delete for this data source to the server client held by the
 * parent, which is reached through the DataSource property cast to RDMSConnectionDataSource. Most
 * members first check the offline manager and, when offline, return false, null or an empty array,
 * or do nothing. The InsertLog overloads each build a ConnectionLogEntity with a fresh or supplied
 * ID, the current Windows user and the machine name, then pass it through AddLogEntry. A closed
 * connection is recorded by updating the end time of an existing entry rather than by inserting a
 * new one. The feature flags are either fixed to true or depend on the server version.
 */
using System;
using System.IO;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Manages the log for Remote Desktop Management server.
    /// </summary>
    public class RDMSLogSubDataSource: DatabaseLogSubDataSource
    {
        #region Properties

        /// <summary>
        /// When offline, returns false without contacting the server. Otherwise it fetches the
        /// backup text for the filter and writes it to backupPath, replacing any file already
        /// there. Only UnauthorizedAccessException is caught: its message is shown and false is
        /// returned, while any other IO error propagates to the caller.
        /// </summary>
        public override bool BackupLogs(DeleteConnectionLogFilter filter, string backupPath)
        {
            if (Managers.OfflineManager.IsOffline)
                return false;

            // The server call sits outside the try block, so a failure here is not turned into a
            // false result and reaches the caller as an exception.
            string payload = this.DataSource.Client.GetConnectionLogsBackup(filter);

            try
            {
                File.WriteAllText(backupPath, payload);
                return true;
            }
            catch (UnauthorizedAccessException ex)
            {
                UIService.ShowErrorMessage(ex.Message, false);
                return false;
            }
        }

        /// <summary>
        /// Deletes by date through TruncateHistory, which calls a separate client method from
        /// DeleteHistory(DateTime), so the two overloads taking a date behave as the server defines
        /// each call.
        /// </summary>
        public override void DeleteEntryHistory(DateTime date)
        {
            TruncateHistory(date);
        }

        /// <summary>
        /// The public DeleteHistory overloads only choose which of connection, history ID and date
        /// to pass; the private overload at the end adds the offline check, so none of these run
        /// while offline.
        /// </summary>
        public override void DeleteHistory()
        {
            this.DeleteHistory(null, null, null);
        }

        public override void DeleteHistory(Guid connectionID)
        {
            this.DeleteHistory(connectionID, null, null);
        }

        public override void DeleteHistory(DateTime date)
        {
            this.DeleteHistory(null, null, date);
        }

        public override void DeleteHistory(Guid connectionID, int historyID)
        {
            this.DeleteHistory(connectionID, historyID, null);
        }

        /// <summary>
        /// There is no offline check here; the result is whatever the client returns.
        /// </summary>
        public override bool DeleteLogs(DeleteConnectionLogFilter filter)
        {
            return this.DataSource.Client.DeleteConnectionLogs(filter);
        }

        /// <summary>
        /// These overloads never pass a history ID or a date, so only a whole-history delete or a
        /// per-connection delete reaches the server.
        /// </summary>
        public override void EntriesDeleteHistory()
        {
            this.EntriesDeleteHistory(null, null, null);
        }

        public override void EntriesDeleteHistory(Guid connectionID)
        {
            this.EntriesDeleteHistory(connectionID, null, null);
        }

        /// <summary>
        /// Offline yields null rather than an empty array, unlike GetLog, so callers must handle
        /// null.
        /// </summary>
        public override ConnectionLogEntity[] GetAdministrationLog(LogAdministrationFilter filter)
        {
            if (Managers.OfflineManager.IsOffline)
                return null;

            return this.DataSource.Client.GetAdministrationLogs(filter);
        }

        public override ConnectionLastUsageEntity[] GetConnectionLastUsageLog()
        {
            if (Managers.OfflineManager.IsOffline)
                return null;

            return this.DataSource.Client.GetConnectionLastUsageLog();
        }

        /// <summary>
        /// Calls the server even when offline; the same holds for GetMachineNames,
        /// GetOpenedConnections and GetUserNames.
        /// </summary>
        public override string[] GetGroupNames()
        {
            return this.DataSource.Client.GetGroupNames();
        }

        public override ConnectionHistoryEntity[] GetHistory(Guid connectionID)
        {
            if (Managers.OfflineManager.IsOffline)
                return null;

            return this.DataSource.Client.GetHistory(connectionID);
        }

        /// <summary>
        /// A null or empty server payload yields null, so the decrypt step never sees empty input.
        /// Otherwise the payload is decrypted by the current security provider, using the parent
        /// data source and the connection ID as context.
        /// </summary>
        public override string GetHistoryData(Guid connectionID, int historyID)
        {
            if (Managers.OfflineManager.IsOffline)
                return null;

            var data = this.DataSource.Client.GetHistoryData(connectionID, historyID);

            if (string.IsNullOrEmpty(data))
                return null;

            return Managers.SecurityProviderManager.Provider.Decrypt(this.Parent, connectionID, data);
        }

        public override ConnectionHistoryEntity[] GetHistoryDeleted()
        {
            if (Managers.OfflineManager.IsOffline)
                return null;

            return this.DataSource.Client.GetHistoryDeleted();
        }

        /// <summary>
        /// Offline returns an empty array, so callers can enumerate the result without a null
        /// check. Otherwise each LogFilter field is copied one to one into the entity the client
        /// accepts.
        /// </summary>
        public override ConnectionLogEntity[] GetLog(LogFilter filter)
        {
            if (Managers.OfflineManager.IsOffline)
                return new ConnectionLogEntity[0];

            var logFilter = new LogFilterEntity();

            logFilter.ConnectionId = filter.ConnectionID;
            logFilter.EndDate = filter.EndDate;
            logFilter.EndDateUTC = filter.EndDateUTC;
            logFilter.GroupName = filter.GroupName;
            logFilter.StartDate = filter.StartDate;
            logFilter.StartDateUTC = filter.StartDateUTC;
            logFilter.UserName = filter.UserName;
            logFilter.ConnectionName = filter.ConnectionName;
            logFilter.LoggedUserName = filter.LoggedUserName;
            logFilter.Prompt = filter.Prompt;
            logFilter.Message = filter.Message;
            logFilter.Comment = filter.Comment;
            logFilter.MachineName = filter.MachineName;
            logFilter.TicketNumber = filter.TicketNumber;
            // RepositoryID is converted to a nullable Guid, so the server receives a Guid or no
            // value instead of the string form.
            logFilter.RepositoryID = filter.RepositoryID.ToGuidNullable();
            logFilter.ClosePrompt = filter.ClosePrompt;

            return this.DataSource.Client.GetLogEntries(logFilter);
        }

        /// <summary>
        /// A null filter returns null without contacting the server. This method does not check
        /// offline mode.
        /// </summary>
        public override LoginAttemptEntity[] GetLoginAttempt(LoginAttemptFilterEntity filter)
        {
            if (filter == null)
                return null;

            return this.DataSource.Client.GetLoginAttempt(filter);
        }

        public override string[] GetMachineNames()
        {
            return this.DataSource.Client.GetMachineNames();
        }

        public override ConnectionLogEntity[] GetOpenedConnectionInfo(Guid connectionID)
        {
            if (Managers.OfflineManager.IsOffline)
                return null;

            return this.DataSource.Client.GetOpenedConnectionInfo(connectionID);
        }

        public override ConnectionLogEntity[] GetOpenedConnections()
        {
            return this.DataSource.Client.GetOpenedConnections();
        }

        /// <summary>
        /// IsRemoteProfilerSupported is always true in this class, so the guard only matters for a
        /// subclass that overrides it. Any exception from the server call is swallowed and reported
        /// as null.
        /// </summary>
        public override string[] GetRemoteProfilerLogs()
        {
            if (!this.IsRemoteProfilerSupported)
                return null;

            try
            {
                return this.DataSource.Client.GetLogProfilers();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// A null filter returns null; otherwise the server messages are returned as the client
        /// provides them, with no offline check.
        /// </summary>
        public override LogMessageEntity[] GetServerLogs(LogServerFilter filter)
        {
            if (filter == null)
                return null;

            return this.DataSource.Client.GetLogMessages(filter);
        }

        public override bool IsAdministrationLogSupported
        {
            get { return true; }
        }

        public override bool IsDeleteLogSupported
        {
            // Depends on the connected server's version, so the value can differ between servers;
            // the same applies to session recording and ticket numbers below.
            get { return this.DataSource.IsSupportedSinceVersion(LogSubDataSourceMinServerVersions.DeleteLogs); }
        }

        public override bool IsRemoteProfilerSupported
        {
            get { return true; }
        }

        public override bool IsServerLogSupported
        {
            get { return true; }
        }

        public override bool IsSessionRecordingSupported
        {
            get { return this.DataSource.IsSupportedSinceVersion(LogSubDataSourceMinServerVersions.SessionRecording); }
        }

        public override bool IsSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsTicketNumberSupported
        {
            get { return this.DataSource.IsSupportedSinceVersion(LogSubDataSourceMinServerVersions.InternalKeyNumber); }
        }

        public override bool IsVersionHistoryDeleteSupported
        {
            get { return true; }
        }

        public override bool IsVersionHistorySupported
        {
            get { return true; }
        }

        /// <summary>
        /// The as cast yields null when Parent is not an RDMSConnectionDataSource, and then every
        /// member that uses DataSource.Client throws a NullReferenceException.
        /// </summary>
        protected RDMSConnectionDataSource DataSource
        {
            get { return this.Parent as RDMSConnectionDataSource; }
        }

        #endregion
        
        #region Methods

        /// <summary>
        /// Every InsertLog overload ends here. IsSupported is always true in this class, so the
        /// entry always reaches the client unless a subclass overrides it.
        /// </summary>
        private void AddLogEntry(ConnectionLogEntity log)
        {
            if (!this.IsSupported)
                return;

            this.DataSource.Client.AddLogEntry(log);
        }

        /// <summary>
        /// The three public DeleteHistory overloads pass all three arguments explicitly, so the
        /// default for date is never relied on within this class.
        /// </summary>
        private void DeleteHistory(Guid? connectionID, int? historyID, DateTime? date = null)
        {
            if (Managers.OfflineManager.IsOffline)
                return;

            this.DataSource.Client.DeleteHistory(connectionID, historyID, date);
        }

        private void EntriesDeleteHistory(Guid? connectionID, int? historyID, DateTime? date = null)
        {
            if (Managers.OfflineManager.IsOffline)
                return;

            this.DataSource.Client.EntriesDeleteHistory(connectionID, historyID, date);
        }

        /// <summary>
        /// Only DeleteEntryHistory reaches this method, and it sends just the date to the server.
        /// </summary>
        private void TruncateHistory(DateTime date)
        {
            if (Managers.OfflineManager.IsOffline)
                return;

            this.DataSource.Client.TruncateHistory(date);
        }

        /// <summary>
        /// Adds <see cref="ConnectionLogEntity.RepositoryID"/> to the given log entity, if applicable.
        /// </summary>
        /// <param name="info">The source log info.</param>
        /// <param name="log">The target log entity.</param>
        private static void SetRepositoryID(LogConnectionInfo info, ConnectionLogEntity log)
        {
            // An empty or null repository ID leaves log.RepositoryID untouched. A non-empty value
            // is parsed with ToGuid, so a malformed string surfaces as whatever that conversion
            // does.
            if (!string.IsNullOrEmpty(info.RepositoryID))
                log.RepositoryID = info.RepositoryID.ToGuid();
        }

        public override string[] GetUserNames()
        {
            return this.DataSource.Client.GetUserNames();
        }

        /// <summary>
        /// Records an administration action that is not tied to a connection. Offline mode or a
        /// null info skips it.
        /// </summary>
        protected override void InsertLog(LogAdministrationAuditInfo info)
        {
            if (Managers.OfflineManager.IsOffline)
                return;

            if (info == null)
                return;

            // When the server logs administrative actions itself, the client only inserts External
            // and macro script start and end messages, so other messages are not inserted twice.
            // For example, an External message is still sent, while any other type is dropped. On
            // a server without this support, every message type is inserted.
            if (this.DataSource.ServerInfo.SupportsServerAdminActionsLogging)
            {
                if (info.LogMessage != ConnectionLogMessage.External
                    && info.LogMessage != ConnectionLogMessage.MacroScriptToolStarted
                    && info.LogMessage != ConnectionLogMessage.MacroScriptToolEnded)
                    return;
            }

            var newEntity = new ConnectionLogEntity();

            // A non-empty name is appended in square brackets with no separator. For example,
            // Message "Deleted" and Name "Srv1" give "Deleted[Srv1]"; a null or empty name leaves
            // the message unchanged.
            var name = !string.IsNullOrEmpty(info.Name) ? $"[{info.Name}]" : string.Empty;

            newEntity.ID = Guid.NewGuid();
            newEntity.MessageType = (int)info.LogMessage;
            newEntity.StartDateTime = info.StartDateTime;
            newEntity.TicketNumber = null;
            newEntity.Comment = info.Comment;
            // With no connection involved, ConnectionID is Guid.Empty and the connection text
            // fields are empty strings rather than null.
            newEntity.ConnectionID = Guid.Empty;
            newEntity.GroupName = string.Empty;
            newEntity.ConnectionName = string.Empty;
            newEntity.IsEmbedded = null;
            newEntity.Username = Managers.SecurityManager.CurrentWindowsUserName;
            newEntity.ConnectionUsername = null;
            newEntity.Prompt = null;
            newEntity.CloseMode = null;
            newEntity.HostName = string.Empty;
            newEntity.OpenMode = null;
            newEntity.SecurityGroup = null;
            newEntity.SupportClose = null;
            newEntity.ConnectionTypeName = string.Empty;
            newEntity.EndDateTime = null;
            newEntity.MachineName = EnvironmentUtils.MachineName;
            newEntity.Message = info.Message + name;

            AddLogEntry(newEntity);
        }

        /// <summary>
        /// A VPN close is stored as a new entry with message type Closed and no end time. This
        /// differs from LogConnectionClosed, which updates an existing entry.
        /// </summary>
        protected override void InsertLog(LogVPNClosedInfo info)
        {
            if (Managers.OfflineManager.IsOffline)
                return;

            if (info == null)
                return;

            var con = info.Connection;

            var newEntity = new ConnectionLogEntity();

            newEntity.ID = Guid.NewGuid();
            newEntity.ConnectionID = con.ID;
            // info.Connection is used without a null check, so a missing connection throws here.
            newEntity.ConnectionUsername = Managers.ConnectionTypeManager.GetHostUserName(con);
            newEntity.IsEmbedded = null;
            newEntity.TicketNumber = null;
            newEntity.Message = info.Message;
            newEntity.MessageType = (int)ConnectionLogMessage.Closed;
            newEntity.OpenMode = null;
            newEntity.HostName = con.Host;
            newEntity.ConnectionName = GetConnectionName(con);
            newEntity.ConnectionTypeName = con.ConnectionTypeName;
            newEntity.Prompt = null;
            newEntity.SecurityGroup = GetSecurityGroupAsGuid(con);
            newEntity.SupportClose = null;
            newEntity.CloseMode = null;
            newEntity.Comment = info.Comment;
            newEntity.StartDateTime = info.StartDateTime;
            newEntity.EndDateTime = null;
            newEntity.GroupName = GetConnectionGroup(con);
            newEntity.Username = Managers.SecurityManager.CurrentWindowsUserName;
            newEntity.MachineName = EnvironmentUtils.MachineName;
            SetRepositoryID(info, newEntity);

            AddLogEntry(newEntity);
        }

        /// <summary>
        /// Mirrors the VPN closed overload field for field; only the message type differs, being
        /// Opened.
        /// </summary>
        protected override void InsertLog(LogVPNOpenedInfo info)
        {
            if (Managers.OfflineManager.IsOffline)
                return;

            if (info == null)
                return;

            var con = info.Connection;

            ConnectionLogEntity newEntity = new ConnectionLogEntity();

            newEntity.ID = Guid.NewGuid();
            newEntity.ConnectionID = con.ID;
            newEntity.ConnectionUsername = Managers.ConnectionTypeManager.GetHostUserName(con);
            newEntity.IsEmbedded = null;
            newEntity.TicketNumber = null;
            newEntity.Message = info.Message;
            newEntity.MessageType = (int)ConnectionLogMessage.Opened;
            newEntity.OpenMode = null;
            newEntity.HostName = con.Host;
            newEntity.ConnectionName = GetConnectionName(con);
            newEntity.ConnectionTypeName = con.ConnectionTypeName;
            newEntity.Prompt = null;
            newEntity.SecurityGroup = GetSecurityGroupAsGuid(con);
            newEntity.SupportClose = null;
            newEntity.CloseMode = null;
            newEntity.Comment = info.Comment;
            newEntity.StartDateTime = info.StartDateTime;
            newEntity.EndDateTime = null;
            newEntity.GroupName = GetConnectionGroup(con);
            newEntity.Username = Managers.SecurityManager.CurrentWindowsUserName;
            newEntity.MachineName = EnvironmentUtils.MachineName;
            SetRepositoryID(info, newEntity);

            AddLogEntry(newEntity);
        }

        /// <summary>
        /// This will insert the appropriate entry for a Macro Script Tool's execution.
        /// </summary>
        /// <param name="info">The information related to the macro script connection.</param>
        protected override void InsertLog(LogMacroScriptToolExecutionInfo info)
        {
            if (Managers.OfflineManager.IsOffline)
                return;

            if (info == null)
                return;

            Connection con = info.Connection;

            ConnectionLogEntity newEntity = new ConnectionLogEntity();

            newEntity.ID = Guid.NewGuid();
            newEntity.ConnectionID = con.ID;
            newEntity.IsEmbedded = null;
            newEntity.TicketNumber = null;
            // Macro script runs are recorded as ExternalProcessStarted with SupportClose set to
            // true, whereas the VPN entries leave SupportClose null.
            newEntity.MessageType = (int)ConnectionLogMessage.ExternalProcessStarted;
            newEntity.OpenMode = null;
            newEntity.HostName = con.Host;
            newEntity.ConnectionName = GetConnectionName(con);
            newEntity.ConnectionTypeName = con.ConnectionTypeName;
            newEntity.Prompt = null;
            newEntity.SecurityGroup = GetSecurityGroupAsGuid(con);
            newEntity.SupportClose = true;
            newEntity.CloseMode = null;
            newEntity.ConnectionUsername = Managers.ConnectionTypeManager.GetHostUserName(con);
            newEntity.Comment = info.Comment;
            newEntity.StartDateTime = info.StartDateTime;
            newEntity.EndDateTime = null;
            newEntity.GroupName = GetConnectionGroup(con);
            newEntity.Username = Managers.SecurityManager.CurrentWindowsUserName;
            newEntity.MachineName = EnvironmentUtils.MachineName;
            newEntity.Message = info.Message;
            SetRepositoryID(info, newEntity);

            AddLogEntry(newEntity);
        }

        /// <summary>
        /// Records a connection opening with the caller's embedding, ticket number, prompt, open
        /// mode and close support. It is skipped when offline or when info is null.
        /// </summary>
        protected override void InsertLog(LogConnectionOpenedInfo info)
        {
            if (Managers.OfflineManager.IsOffline)
                return;

            if (info == null)
                return;

            Connection con = info.Connection;

            ConnectionLogEntity newEntity = new ConnectionLogEntity();

            // A supplied ResultID becomes the entry ID, so the stored entry carries the ID the
            // caller already holds; without one, a new Guid is generated.
            if (info.ResultID == null)
            {
                newEntity.ID = Guid.NewGuid();
            }
            else
            {
                newEntity.ID = info.ResultID.Value;
            }
            newEntity.ConnectionID = con.ID;
            newEntity.IsEmbedded = info.IsEmbedded;
            newEntity.TicketNumber = info.TicketNumber;
            newEntity.MessageType = (int)ConnectionLogMessage.Opened;
            // The open mode enum is stored by its integer value, so reordering that enum would
            // change how existing entries read.
            newEntity.OpenMode = (int)info.OpenConnectionMode;
            newEntity.HostName = con.Host;
            newEntity.ConnectionName = GetConnectionName(con);
            newEntity.ConnectionTypeName = con.ConnectionTypeName;
            newEntity.Prompt = info.Prompt;
            newEntity.SecurityGroup = GetSecurityGroupAsGuid(con);
            newEntity.SupportClose = info.SupportClose;
            newEntity.CloseMode = null;
            newEntity.ConnectionUsername = Managers.ConnectionTypeManager.GetHostUserName(con);
            newEntity.Comment = info.Comment;
            newEntity.StartDateTime = info.StartDateTime;
            newEntity.EndDateTime = null;
            newEntity.GroupName = GetConnectionGroup(con);
            newEntity.Username = Managers.SecurityManager.CurrentWindowsUserName;
            newEntity.MachineName = EnvironmentUtils.MachineName;
            newEntity.Message = info.Message;
            SetRepositoryID(info, newEntity);

            AddLogEntry(newEntity);
        }

        /// <summary>
        /// After the offline and null checks, delegates to the InsertLog overload that takes a
        /// message type, passing CheckIn; LogConnectionCheckedOut below does the same with
        /// CheckOut.
        /// </summary>
        public override void LogConnectionCheckedIn(LogConnectionCheckedInInfo info)
        {
            if (Managers.OfflineManager.IsOffline)
                return;

            if (info == null)
                return;

            InsertLog(info, ConnectionLogMessage.CheckIn);
        }

        public override void LogConnectionCheckedOut(LogConnectionCheckedOutInfo info)
        {
            if (Managers.OfflineManager.IsOffline)
                return;

            if (info == null)
                return;

            InsertLog(info, ConnectionLogMessage.CheckOut);
        }

        /// <summary>
        /// Closing inserts no new row. It updates the end time and close prompt of the entry
        /// described by info on the server.
        /// </summary>
        public override void LogConnectionClosed(LogConnectionClosedInfo info)
        {
            if (Managers.OfflineManager.IsOffline)
                return;

            if (info == null)
                return;

            var endDateTime = info.EndDateTime;

            // A missing end time falls back to local DateTime.Now, not UTC, so it is in the same
            // time base as other local timestamps.
            if (!endDateTime.HasValue)
                endDateTime = DateTime.Now;

            this.DataSource.Client.UpdateLogEntryEnd(info, endDateTime.Value, info.ClosePrompt);
        }

        /// <summary>
        /// A null entity is ignored. There is no offline check, so the update is attempted even
        /// while offline.
        /// </summary>
        public override void UpdateLog(ConnectionLogEntity connectionLog)
        {
            if (connectionLog == null)
                return;

            this.DataSource.Client.UpdateLogEntry(connectionLog);
        }

        #endregion
    }
}
