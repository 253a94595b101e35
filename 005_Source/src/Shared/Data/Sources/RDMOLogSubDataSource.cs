/*
 * Routes connection-log and version-history operations to a remote service through the parent data
 * source's Client, wrapping each remote call in the parent's HandleWebException. Several reads
 * short-circuit to null or an empty array when OfflineManager reports offline. Writes build a
 * LogEntryEntity from the event info and hand it to InsertEntryInDatabase, which drops it unless
 * IsSupported. IsSupported simply mirrors DataSourceAllowConnectionLogs, so that flag must be set
 * before log entries can reach the service. The public DeleteHistory overloads all funnel into one
 * private DeleteHistory with nullable filters.
 */
using System;
using System.Data;
using System.IO;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class RDMOLogSubDataSource : DatabaseLogSubDataSource
    {    
        /// <summary>
        /// Parent is cast with as, so this returns null when Parent is any other type. Every member
        /// that reaches DataSource.Client therefore requires Parent to be an
        /// RDMOConnectionDataSource.
        /// </summary>
        protected RDMOConnectionDataSource DataSource
        {
            get {return Parent as RDMOConnectionDataSource;}
        }

        /// <summary>
        /// Excluded from XML serialization, so after deserialization it is false until set at
        /// runtime, which disables logging through IsSupported.
        /// </summary>
        [XmlIgnore]
        public bool DataSourceAllowConnectionLogs { get; set; }

        /// <summary>
        /// Log entries cannot be deleted through this source, while version history deletion below
        /// is reported as supported.
        /// </summary>
        public override bool IsDeleteLogSupported
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// This flag gates UpdateLog, InsertEntryInDatabase and the VPN-closed InsertLog. Reads and
        /// LogConnectionClosed do not consult it.
        /// </summary>
        public override bool IsSupported
        {
            get { return DataSourceAllowConnectionLogs; }
        }

        public override bool IsVersionHistoryDeleteSupported
        {
            get 
            {
                return true;
            }
        }

        public override bool IsVersionHistorySupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Deleting entry history by date goes to the service's TruncateHistory. This is a
        /// different call from DeleteHistory(DateTime), which sends the date as a filter to the
        /// service's DeleteHistory.
        /// </summary>
        public override void DeleteEntryHistory(DateTime date)
        {
            TruncateHistory(date);
        }

        /// <summary>
        /// The four DeleteHistory overloads differ only in which of connection ID, history ID and
        /// date they fill in. The arguments they leave out are sent as null to the private
        /// DeleteHistory.
        /// </summary>
        public override void DeleteHistory()
        {
            DeleteHistory(null, null, null);
        }

        public override void DeleteHistory(Guid connectionID)
        {
            DeleteHistory(connectionID, null, null);
        }

        public override void DeleteHistory(DateTime date)
        {
            DeleteHistory(null, null, date);
        }

        public override void DeleteHistory(Guid connectionID, int historyID)
        {
            DeleteHistory(connectionID, historyID, null);
        }

        public override string[] GetGroupNames()
        {
            // Unlike GetHistory, there is no offline check here, so the call goes to the service
            // even when offline. A null response yields null rather than an empty array.
            return DataSource.HandleWebException(() =>
            {
                var result = DataSource.Client.GetGroupNames();
                return result == null ? null : result.Data;
            });
        }

        public override ConnectionHistoryEntity[] GetHistory(Guid connectionID)
        {
            // While offline, history reads return null, whereas GetLog and GetOpenedConnectionInfo
            // return an empty array; callers must handle both shapes.
            if (OfflineManager.IsOffline)
                return null;

            return DataSource.HandleWebException(() =>
            {
                var result = DataSource.Client.GetHistory(connectionID);
                return result == null ? null : result.Data;
            });
        }

        public override string GetHistoryData(Guid connectionID, int historyID)
        {
            if (OfflineManager.IsOffline)
                return null;

            // Here Data is read directly from the response, without the null-response check used
            // by the other reads.
            var data = DataSource.HandleWebException(() => DataSource.Client.GetHistoryData(connectionID, historyID).Data);

            // Null or empty history data is returned as null without calling the security
            // provider.
            if (string.IsNullOrEmpty(data))
                return null;

            // The stored history text is decrypted by the security provider, keyed by the parent
            // data source and the connection ID.
            return SecurityProviderManager.Provider.Decrypt(Parent, connectionID, data);
        }

        public override ConnectionHistoryEntity[] GetHistoryDeleted()
        {
            if (OfflineManager.IsOffline)
                return null;

            return DataSource.HandleWebException(() =>
            {
                var result = DataSource.Client.GetHistoryDeleted();
                return result == null ? null : result.Data;
            });
        }

        public override ConnectionLogEntity[] GetLog(LogFilter filter)
        {
            // While offline this returns an empty array, not null, so log views can bind directly.
            if (OfflineManager.IsOffline)
                return new ConnectionLogEntity[0];

            // Each LogFilter field is copied one-to-one onto the service's filter entity;
            // ConnectionID maps to ConnectionId.
            var logFilter = new LogFilterEntity()
            {
                StartDate = filter.StartDate,
                EndDate = filter.EndDate,
                StartDateUTC = filter.StartDateUTC,
                EndDateUTC = filter.EndDateUTC,
                ConnectionId = filter.ConnectionID,
                ConnectionName = filter.ConnectionName,
                GroupName = filter.GroupName,
                MachineName = filter.MachineName,
                UserName = filter.UserName,
                LoggedUserName = filter.LoggedUserName,
                Comment = filter.Comment,
                Message = filter.Message,
                Prompt = filter.Prompt,
                TicketNumber = filter.TicketNumber,
            };


            // The response's Data carries the log entries as a serialized DataTable XML string in
            // its own Data property, not as entities.
            var logEntries = DataSource.HandleWebException(() =>
            {
                var result = DataSource.Client.GetLogEntries(logFilter);
                return result == null ? null : result.Data;
            });

            // The service convert the datetime to local time
            // Reparse to use the utcTime
            var dt = new DataTable();
            // A null response or empty XML leaves dt with no rows. The loop then does nothing and
            // an empty result is produced.
            if (logEntries != null && !string.IsNullOrEmpty(logEntries.Data))
            {
                dt.ReadXml(new StringReader(logEntries.Data));
            }

            foreach (DataRow row in dt.Rows)
            {
                // A DBNull cell stringifies to empty, so TryParse fails and the cell is left
                // unchanged. A parsed value without an offset has unspecified kind, which
                // ToUniversalTime treats as local. For example, 10:00 read on a machine at UTC+2
                // is stored as 08:00 UTC.
                if (DateTime.TryParse(row["StartDateTime"].ToString(), out DateTime parseDateStart))
                {
                    row["StartDateTime"] = parseDateStart.ToUniversalTime();
                }
                if (DateTime.TryParse(row["EndDateTime"].ToString(), out DateTime parseDateEnd))
                {
                    row["EndDateTime"] = parseDateEnd.ToUniversalTime();
                }
            }

            // The table is converted only after the date columns are rewritten, so the entities
            // carry the UTC values.
            return dt.ToConnectionLogEntities();
        }

        public override string[] GetMachineNames()
        {
            return DataSource.HandleWebException(() =>
            {
                var result = DataSource.Client.GetMachineNames();
                return result == null ? null : result.Data;
            });
        }

        public override ConnectionLogEntity[] GetOpenedConnectionInfo(Guid connectionID)
        {
            // As with GetLog, offline yields an empty array rather than null.
            if (OfflineManager.IsOffline)
                return new ConnectionLogEntity[0];

            return DataSource.HandleWebException(() =>
            {
                var result = DataSource.Client.GetOpenedConnectionInfo(connectionID);
                return result == null ? null : result.Data;
            });
        }

        public override ConnectionLogEntity[] GetOpenedConnections()
        {
            // No offline check; the service is called regardless of OfflineManager.
            return DataSource.HandleWebException(() =>
            {
                var result = DataSource.Client.GetOpenedConnections();
                return result == null ? null : result.Data;
            });
        }

        public override string[] GetUserNames()
        {
            return DataSource.HandleWebException(() =>
            {
                var result = DataSource.Client.GetUserNames();
                return result == null ? null : result.Data;
            });
        }

        public override void LogConnectionClosed(LogConnectionClosedInfo info)
        {
            // A null info or offline state silently skips the update; the entry keeps whatever end
            // time it had.
            if (OfflineManager.IsOffline || info == null)
                return;

            var closeTime = info.EndDateTime;
            // A missing end time falls back to the local clock, DateTime.Now, not UTC.
            if (closeTime == null) closeTime = DateTime.Now;

            // ResultID is parsed with new Guid, so it must be a valid GUID string, or the
            // constructor throws. The existing entry with that ID gets its end time and close
            // prompt updated through UpdateLogEntry4. IsSupported is not consulted on this path.
            DataSource.HandleWebException(() => DataSource.Client.UpdateLogEntry4(new Guid(info.ResultID), closeTime.Value, info.ClosePrompt));
        }
        public override void UpdateLog(ConnectionLogEntity connectionLog)
        {
            // When connection logs are disabled, updates are dropped before the entity conversion.
            if (!IsSupported)
                return;

            if (connectionLog == null)
                return;

            // The UI entity is converted to the service's LogEntryEntity by RDMOBusinessHelper
            // before being sent with UpdateLogEntry3.
            LogEntryEntity log = RDMOBusinessHelper.ToLogEntryEntity(connectionLog);
            DataSource.HandleWebException(() => DataSource.Client.UpdateLogEntry3(log));
        }

        protected override void InsertLog(LogVPNClosedInfo info)
        {
            // This overload checks IsSupported up front, so no entry is built when logging is off.
            // InsertEntryInDatabase would drop it anyway.
            if (OfflineManager.IsOffline || info == null || !IsSupported)
                return;

            Connection vpn = info.Connection;
            // The security group is cast with as, so a non-string result becomes null on the
            // entry.
            var security = GetSecurityGroup(vpn) as string;
            LogEntryEntity log = new LogEntryEntity();
            log.ID = Guid.NewGuid();
            log.UserName = SecurityManager.CurrentWindowsUserName;
            log.OpenMode = null;
            log.CloseMode = null;
            log.MachineName = EnvironmentUtils.MachineName;
            log.ConnectionID = vpn.ID;
            log.ConnectionName = GetConnectionName(vpn);
            log.HostName = vpn.Host;
            // The close event is stored as its own new entry, timed by StartDateTime from the
            // info, rather than by updating the VPN-opened entry.
            log.EndDateTime = null;
            log.IsEmbedded = null;
            log.Prompt = null;
            log.GroupName = GetConnectionGroup(vpn);
            log.ConnectionTypeName = vpn.ConnectionTypeName;
            log.SecurityGroup = security;
            log.TicketNumber = null;
            log.MessageType = ConnectionLogMessage.VPNClosed;
            log.StartDateTime = info.StartDateTime;
            log.Message = info.Message;
            log.Comment = info.Comment;
            log.SupportClose = null;
            InsertEntryInDatabase(log);
        }

        protected override void InsertLog(LogVPNOpenedInfo info)
        {
            // Builds the same entry as the VPN-closed overload except for MessageType; IsSupported
            // is checked only later in InsertEntryInDatabase.
            if (OfflineManager.IsOffline || info == null)
                return;

            Connection vpn = info.Connection;
            var security = GetSecurityGroup(vpn) as string;
            LogEntryEntity log = new LogEntryEntity();
            log.ID = Guid.NewGuid();
            log.UserName = SecurityManager.CurrentWindowsUserName;
            log.OpenMode = null;
            log.CloseMode = null;
            log.MachineName = EnvironmentUtils.MachineName;
            log.ConnectionID = vpn.ID;
            log.ConnectionName = GetConnectionName(vpn);
            log.HostName = vpn.Host;
            log.EndDateTime = null;
            log.IsEmbedded = null;
            log.Prompt = null;
            log.GroupName = GetConnectionGroup(vpn);
            log.ConnectionTypeName = vpn.ConnectionTypeName;
            log.SecurityGroup = security;
            log.TicketNumber = null;
            log.MessageType = ConnectionLogMessage.VPNOpened;
            log.StartDateTime = info.StartDateTime;
            log.Message = info.Message;
            log.Comment = info.Comment;
            log.SupportClose = null;
            InsertEntryInDatabase(log);
        }

        protected override void InsertLog(LogAdministrationAuditInfo info)
        {
            if (OfflineManager.IsOffline || info == null)
                return;

            // An audit entry has no connection, so connection ID, group, name, type, host and
            // security group are set to Guid.Empty or empty strings. The message type comes from
            // the info.
            LogEntryEntity log = new LogEntryEntity();
            log.UserName = SecurityManager.CurrentWindowsUserName;
            log.OpenMode = null;
            log.CloseMode = null;
            log.MachineName = EnvironmentUtils.MachineName;
            log.IsEmbedded = null;
            log.Prompt = null;
            log.ConnectionID = Guid.Empty;
            log.GroupName = string.Empty;
            log.ConnectionName = string.Empty;
            log.ConnectionTypeName = string.Empty;
            log.HostName = string.Empty;
            log.EndDateTime = null;
            log.SecurityGroup = string.Empty;
            log.TicketNumber = null;
            log.MessageType = info.LogMessage;
            log.StartDateTime = info.StartDateTime;
            log.ID = Guid.NewGuid();
            log.Message = info.Message;
            log.Comment = info.Comment;
            log.SupportClose = null;
            
            InsertEntryInDatabase(log);
        }

        protected override void InsertLog(LogConnectionInfo info, ConnectionLogMessage connectionLogMessage)
        {
            // No null check on info, unlike the other overloads; info and its Connection must be
            // non-null or the next lines throw. The message type is supplied by the caller, and
            // EndDateTime comes from the info.
            if (OfflineManager.IsOffline)
                return;

            Connection con = info.Connection;
            var security = GetSecurityGroup(con) as string;
            LogEntryEntity log = new LogEntryEntity();
            log.ConnectionID = con.ID;
            log.UserName = SecurityManager.CurrentWindowsUserName;
            log.OpenMode = null;
            log.CloseMode = null;
            log.MachineName = EnvironmentUtils.MachineName;
            log.IsEmbedded = null;
            log.Prompt = null;
            log.GroupName = GetConnectionGroup(con);
            log.ConnectionName = GetConnectionName(con);
            log.ConnectionTypeName = con.ConnectionTypeName;
            log.HostName = con.Host;
            log.EndDateTime = info.EndDateTime;
            log.SecurityGroup = security;
            log.TicketNumber = null;
            log.MessageType = connectionLogMessage;
            log.StartDateTime = info.StartDateTime;
            log.ID = Guid.NewGuid();
            log.Message = info.Message;
            log.Comment = info.Comment;
            log.SupportClose = false;
            InsertEntryInDatabase(log);
        }

        protected override void InsertLog(LogMacroScriptToolExecutionInfo info)
        {
            if (OfflineManager.IsOffline || info == null)
                return;

            // Same entry shape as the generic connection overload, with MessageType fixed to
            // MacroScriptToolExecution and no end time.
            Connection con = info.Connection;
            var security = GetSecurityGroup(con) as string;
            LogEntryEntity log = new LogEntryEntity();
            log.ConnectionID = con.ID;
            log.UserName = SecurityManager.CurrentWindowsUserName;
            log.OpenMode = null;
            log.CloseMode = null;
            log.MachineName = EnvironmentUtils.MachineName;
            log.ConnectionID = con.ID;
            log.ConnectionName = GetConnectionName(con);
            log.HostName = con.Host;
            log.EndDateTime = null;
            log.IsEmbedded = null;
            log.Prompt = null;
            log.GroupName = GetConnectionGroup(con);
            log.ConnectionTypeName = con.ConnectionTypeName;
            log.SecurityGroup = security;
            log.TicketNumber = null;
            log.MessageType = ConnectionLogMessage.MacroScriptToolExecution;
            log.StartDateTime = info.StartDateTime;
            log.ID = Guid.NewGuid();
            log.Message = info.Message;
            log.Comment = info.Comment;
            log.SupportClose = false;
            InsertEntryInDatabase(log);
        }

        protected override void InsertLog(LogConnectionOpenedInfo info)
        {
            if (OfflineManager.IsOffline || info == null)
                return;

            Connection con = info.Connection;
            LogEntryEntity log = new LogEntryEntity();

            // When the caller supplies ResultID, the entry is stored under that ID so it can be
            // addressed later; otherwise a fresh GUID is generated.
            if (info.ResultID == null)
                log.ID = Guid.NewGuid();
            else
                log.ID = info.ResultID.Value;

            var security = GetSecurityGroup(con) as string;

            log.UserName = SecurityManager.CurrentWindowsUserName;

            // The open mode is stored as the enum's integer value. Unlike the other overloads,
            // Comment is not set here, while Prompt, TicketNumber, IsEmbedded and SupportClose
            // come from the info.
            log.OpenMode = (int)info.OpenConnectionMode;
            log.CloseMode = null;
            log.MachineName = EnvironmentUtils.MachineName;
            log.ConnectionID = con.ID;
            log.ConnectionName = GetConnectionName(con);
            log.HostName = con.Host;
            log.EndDateTime = null;
            log.IsEmbedded = info.IsEmbedded;
            log.Prompt = info.Prompt;
            log.GroupName = GetConnectionGroup(con);
            log.TicketNumber = info.TicketNumber;
            log.ConnectionTypeName = con.ConnectionTypeName;
            log.SecurityGroup = security;
            log.MessageType = ConnectionLogMessage.ConnectionOpened;
            log.StartDateTime = info.StartDateTime;
            log.Message = info.Message;
            log.SupportClose = info.SupportClose;
            InsertEntryInDatabase(log);
        }

        /// <summary>
        /// Every InsertLog overload ends here; when IsSupported is false the entry is discarded
        /// without an error.
        /// </summary>
        private void InsertEntryInDatabase(LogEntryEntity log)
        {
            if (!IsSupported)
            {
                return;
            }

            DataSource.HandleWebException(() => DataSource.Client.AddLogEntry(log));
        }

        /// <summary>
        /// Nullable parameters let one service call cover all delete variants, with unused filters
        /// passed as null.
        /// </summary>
        private void DeleteHistory(Guid? connectionID, int? historyID, DateTime? date)
        {
            if (OfflineManager.IsOffline)
                return;

            DataSource.HandleWebException(() => DataSource.Client.DeleteHistory(connectionID, historyID, date));
        }

        /// <summary>
        /// Offline state skips truncation silently, so callers get no signal that nothing was
        /// deleted.
        /// </summary>
        private void TruncateHistory(DateTime date)
        {
            if (OfflineManager.IsOffline)
                return;

            DataSource.HandleWebException(() => DataSource.Client.TruncateHistory(date));
        }

    }
}
