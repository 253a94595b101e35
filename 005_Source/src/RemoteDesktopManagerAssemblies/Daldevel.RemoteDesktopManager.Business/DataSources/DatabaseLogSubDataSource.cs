/*
 * Reads and writes the log store of a database-backed data source. It covers the ConnectionLog,
 * ServerLog, ConnectionHistory and SessionRecordingChunk tables, always through the parent
 * DatabaseConnectionDataSource, with every table name prefixed by Parent.SQLTablePrefix. Almost
 * every entry point returns early when OfflineManager reports offline. Query methods gather
 * optional filter conditions and their parameters into matching lists, join them into one SELECT,
 * and turn the resulting DataTable into entity arrays. All connection-log writers insert through
 * one shared 31-column statement. The row written when a connection opens, keyed by ResultID, is
 * the one LogConnectionClosed later updates. History and log deletes run in transactions or
 * through a shared SQL builder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Database-backed implementation of the log sub data source. Every query and command goes
    /// through the parent data source, which supplies connections, parameters, the table prefix and
    /// the repository fragment. The '?' placeholders are filled in the order of the parameter array
    /// rather than by the @ names, so each parameter list must follow its SQL text exactly.
    /// </summary>
    public class DatabaseLogSubDataSource : LogSubDataSource
    {
        /// <summary>
        /// Shared INSERT used by every InsertLog overload that writes to ConnectionLog. {0}
        /// receives the table prefix. The 31 placeholders map one to one, in order, onto the 31
        /// listed columns, so each caller's parameter array must hold exactly 31 entries in this
        /// column order.
        /// </summary>
        const string CreateConnectionLogSQL = @"INSERT INTO {0}ConnectionLog (
            ID
           ,Username
           ,MachineName
           ,Message
           ,MessageType
           ,ConnectionName
           ,ConnectionTypeName
           ,ConnectionID
           ,StartDateTime
           ,EndDateTime
           ,StartDateTimeUTC
           ,EndDateTimeUTC
           ,GroupName
           ,Comment
           ,LoggedUserName
           ,ConnectionUserName
           ,Prompt
           ,SecurityGroup
           ,Cost
           ,Data
           ,UserInfoID
           ,SupportClose
           ,CloseMode
           ,OpenMode
           ,HostName
           ,Application
           ,Version
           ,IsEmbedded
           ,RepositoryID
           ,TicketNumber
           ,CreationDate
)
 VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)";


        #region Override Methods

        /// <summary>
        /// Hides the base Parent with a typed view, cast with 'as'. It is null when the parent is
        /// not a DatabaseConnectionDataSource, and every member below that uses it depends on that
        /// cast succeeding.
        /// </summary>
        private new DatabaseConnectionDataSource Parent => base.Parent as DatabaseConnectionDataSource;

        /// <summary>
        /// Always true, so callers may offer DeleteLogs and BackupLogs for this store.
        /// </summary>
        public override bool IsDeleteLogSupported => true;

        #region Logs

        /// <summary>
        /// Exports the rows that DeleteLogs would remove for the same filter, writing them as a
        /// DataTable XML file at backupPath. Returns true only after the file is written. Offline,
        /// a non-database parent or an access-denied write give false; other exceptions reach the
        /// caller.
        /// </summary>
        public override bool BackupLogs(DeleteConnectionLogFilter filter, string backupPath)
        {
            // Offline mode skips the database entirely and reports that nothing was backed up.
            if (OfflineManager.IsOffline)
            {
                return false;
            }

            // Pattern match on the typed Parent: if the cast yielded null, no database is
            // available and the method returns false.
            if (!(this.Parent is DatabaseConnectionDataSource source))
            {
                return false;
            }

            using (IDbConnection connection = source.CreateDbConnection())
            {
                try
                {
                    this.Parent.OpenConnection(connection);

                    // Passing isBackup = true makes the builder emit "SELECT *" in place of
                    // "DELETE". The backup therefore uses exactly the same WHERE clause and
                    // parameters as a later DeleteLogs call with the same filter.
                    string cmd = this.GetDeleteLogCommandText(filter, source, true, out var getParameters);

                    var table = source.GetData(cmd, getParameters.ToArray());

                    try
                    {
                        // WriteXml creates or overwrites the file at backupPath with the rows just
                        // read.
                        table.WriteXml(backupPath);
                        return true;
                    }
                    catch (UnauthorizedAccessException e)
                    {
                        // Only an access-denied error on the target path is shown to the user and
                        // turned into false. Database errors and other IO errors propagate.
                        UIService.ShowErrorMessage(e.Message);
                        return false;
                    }
                }
                finally
                {
                    connection?.Dispose();
                }
            }

        }

        /// <summary>
        /// Removes the history rows whose ChangeDate equals the given instant exactly, then runs
        /// the per-database OldValue reset (see DeleteHistoryEntryFragment).
        /// </summary>
        public override void DeleteEntryHistory(DateTime date)
        {
            this.DeleteHistoryEntryFragment(date);
        }

        /// <summary>
        /// No filter at all, so every ConnectionHistory row is deleted.
        /// </summary>
        public override void DeleteHistory()
        {
            this.DeleteHistory(null, null, null);
        }

        /// <summary>
        /// Deletes every history row with ChangeDate at or before the given date, for all
        /// connections.
        /// </summary>
        public override void DeleteHistory(DateTime date)
        {
            this.DeleteHistory(null, null, date);
        }

        /// <summary>
        /// Deletes all history rows of one connection, whatever their date.
        /// </summary>
        public override void DeleteHistory(Guid connectionID)
        {
            this.DeleteHistory(connectionID, null, null);
        }

        /// <summary>
        /// Deletes a single history row, matched on both ConnectionID and ID.
        /// </summary>
        public override void DeleteHistory(Guid connectionID, int historyID)
        {
            this.DeleteHistory(connectionID, historyID, null);
        }

        /// <summary>
        /// Deletes the connection-log rows selected by the filter, using the same SQL builder as
        /// BackupLogs with isBackup = false. Returns false offline or without a database parent,
        /// and true once the statement ran. Database exceptions are not caught here.
        /// </summary>
        public override bool DeleteLogs(DeleteConnectionLogFilter filter)
        {
            if (OfflineManager.IsOffline)
            {
                return false;
            }

            if (!(this.Parent is DatabaseConnectionDataSource source))
            {
                return false;
            }

            using (IDbConnection connection = source.CreateDbConnection())
            {
                try
                {
                    this.Parent.OpenConnection(connection);

                    // The builder picks the DELETE syntax for the database type. SQLite gets
                    // "DELETE FROM ... AS L"; other types get "DELETE L FROM ... L".
                    string cmd = this.GetDeleteLogCommandText(filter, source, false, out var getParameters);

                    source.ExecuteNonQuery(cmd, getParameters.ToArray());

                    return true;
                }
                finally
                {
                    connection?.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns connection-log rows matching the administration filter. Each set filter field
        /// adds one condition and one parameter in the same order. The repository fragment is
        /// always appended last, and the combined predicate comes from BuildPredicates. Offline
        /// yields an empty array.
        /// </summary>
        public override ConnectionLogEntity[] GetAdministrationLog(LogAdministrationFilter filter)
        {
            if (OfflineManager.IsOffline)
            {
                return new ConnectionLogEntity[0];
            }

            var conditions = new List<string>();
            var dbDataParameters = new List<IDbDataParameter>();
            DateTime? date;

            #region Build Filter

            // Both local-time bounds are inclusive and test StartDateTime. The UTC pair below does
            // the same against StartDateTimeUTC, so setting both pairs narrows the result by both.
            var startDate = filter.StartDate;
            if (startDate != null)
            {
                conditions.Add("L.StartDateTime >= ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@p1", filter.StartDate.Value));
            }

            // EndDate is also compared with StartDateTime, not EndDateTime. A row that started
            // before EndDate matches even if it ended after it.
            date = filter.EndDate;
            if (date.HasValue)
            {
                conditions.Add("L.StartDateTime <= ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@p2", filter.EndDate.Value));
            }

            date = filter.StartDateUTC;
            if (date.HasValue)
            {
                conditions.Add("L.StartDateTimeUTC >= ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@p3", filter.StartDateUTC.Value));
            }

            date = filter.EndDateUTC;
            if (date.HasValue)
            {
                conditions.Add("L.StartDateTimeUTC <= ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@p4", filter.EndDateUTC.Value));
            }

            // UserName, MachineName, TicketNumber and LoggedUserName go to LIKE unchanged. Without
            // wildcards supplied by the caller they only match the whole value.
            if (!string.IsNullOrEmpty(filter.UserName))
            {
                conditions.Add("L.Username LIKE ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@user", filter.UserName));
            }

            if (!string.IsNullOrEmpty(filter.MachineName))
            {
                conditions.Add("L.MachineName LIKE ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@machine", filter.MachineName));
            }

            if (!string.IsNullOrEmpty(filter.TicketNumber))
            {
                conditions.Add("L.TicketNumber LIKE ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@ticket", filter.TicketNumber));
            }

            if (!string.IsNullOrEmpty(filter.LoggedUserName))
            {
                conditions.Add("L.LoggedUserName LIKE ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@loggedUser", filter.LoggedUserName));
            }

            // Only Message is wrapped by LikeEscapeString. For example, "timeout" becomes
            // "%timeout%" and matches anywhere in the text.
            if (!string.IsNullOrEmpty(filter.Message))
            {
                conditions.Add("L.Message LIKE ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@Message", LikeEscapeString(filter.Message)));
            }

            // The repository fragment is added after all the optional conditions, and no parameter
            // is pushed for it here.
            conditions.Add($"({this.Parent.UseRepositoryFragment})");

            if (conditions.Count == 0)
            {
                return null;
            }

            #endregion

            // Selects whole ConnectionLog rows under alias L, which the conditions and the
            // repository fragment both refer to.
            string cmd = string.Format("SELECT L.* FROM {0}ConnectionLog L WHERE {1}", this.Parent.SQLTablePrefix, DatabaseConnectionDataSource.BuildPredicates(conditions));

            return LogConverterHelper.ToConnectionLogEntities(this.Parent.GetData(cmd, dbDataParameters.ToArray()));
        }

        /// <summary>
        /// Returns one entry per ConnectionID with its most recent use. There is no repository
        /// filter, and offline yields an empty array.
        /// </summary>
        public override ConnectionLastUsageEntity[] GetConnectionLastUsageLog()
        {
            if (OfflineManager.IsOffline)
            {
                return new ConnectionLastUsageEntity[0];
            }

            // MAX(ID) and MAX(StartDateTime) are computed independently per group, so the two
            // values need not come from the same row. Rows whose ConnectionID is NULL fall into a
            // single group.
            string cmd = @"SELECT MAX(ID) AS ID, L.ConnectionID, max(StartDateTime) AS StartDateTime FROM {0}ConnectionLog L GROUP BY ConnectionID";

            cmd = string.Format(cmd, this.Parent.SQLTablePrefix);

            return LogConverterHelper.ToConnectionLastUsageEntities(this.Parent.GetData(cmd, null));
        }

        /// <summary>
        /// Distinct GroupName values from ConnectionLog, limited to the current repository by
        /// AddFragment.
        /// </summary>
        public override string[] GetGroupNames()
        {
            string query = "GroupName";

            return this.GetDistinctColumnValue(query);
        }

        /// <summary>
        /// Lists every ConnectionHistory row of one connection, with the eight selected columns and
        /// no repository filter. Offline yields an empty array.
        /// </summary>
        public override ConnectionHistoryEntity[] GetHistory(Guid connectionID)
        {
            if (OfflineManager.IsOffline)
            {
                return new ConnectionHistoryEntity[0];
            }

            var dbDataParameters = new[] { this.Parent.CreateParameter("@p1", connectionID) };

            return LogConverterHelper.ToConnectionHistoryEntities(this.Parent.GetData(string.Format("SELECT ID,ModifyDate,FieldName,OldValue,CurrentValue,UserName,MachineName,ConnectionID FROM {0}ConnectionHistory WHERE ConnectionID=?", this.Parent.SQLTablePrefix), dbDataParameters));
        }

        /// <summary>
        /// Returns the decrypted OldValue of one history row, matched on both ID and ConnectionID.
        /// Offline, an empty or missing value, or any failure in the query or the decryption all
        /// give null, so callers cannot tell these cases apart.
        /// </summary>
        public override string GetHistoryData(Guid connectionID, int historyID)
        {
            if (OfflineManager.IsOffline)
            {
                return null;
            }

            var dbDataParameters = new[] { this.Parent.CreateParameter("@p1", historyID), this.Parent.CreateParameter("@p2", connectionID) };

            try
            {
                // The historyID parameter comes first because "ID=?" precedes "ConnectionID=?" in
                // the text.
                var rawValue = this.Parent.ExecuteScalar<string>(string.Format("SELECT OldValue FROM {0}ConnectionHistory WHERE ID=? AND ConnectionID=?", this.Parent.SQLTablePrefix), dbDataParameters);
                // ExecuteScalar<string> yields null or empty when the row or its value is absent,
                // and nothing is then passed to the decryptor.
                if (string.IsNullOrEmpty(rawValue))
                {
                    return null;
                }

                // The stored value is decrypted by the current security provider, which is given
                // this data source and the connection id.
                return SecurityProviderManager.Provider.Decrypt(this.Parent, connectionID, rawValue);
            }
            catch (Exception e)
            {
                // Failures are only written to the debug log, and the caller sees null.
                LogManager.LogDebug(e);
                return null;
            }
        }

        /// <summary>
        /// Lists history rows whose FieldName is "Deleted" within the repository fragment. Offline
        /// returns an empty array but a query failure returns null, so callers must handle both.
        /// </summary>
        public override ConnectionHistoryEntity[] GetHistoryDeleted()
        {
            if (OfflineManager.IsOffline)
            {
                return new ConnectionHistoryEntity[0];
            }

            // After the "Deleted" value come the default repository id and then the current
            // repository id. The current id falls back to the default id when Parent.RepositoryID
            // is null or whitespace. These two follow "FieldName=?" in the order the fragment's
            // placeholders consume them.
            var dbDataParameters = new[] {
                                                 this.Parent.CreateParameter("@p1", "Deleted"),
                                                 this.Parent.CreateParameter("@p2",ConnectionDefinitionManager.DefaultRepositoryID.ToString()),
                                                 this.Parent.CreateParameter("@p3",string.IsNullOrWhiteSpace(Parent.RepositoryID) ? ConnectionDefinitionManager.DefaultRepositoryID.ToString() : this.Parent.RepositoryID) };
            try
            {
                return LogConverterHelper.ToConnectionHistoryEntities(Parent.GetData(string.Format("SELECT * FROM {0}ConnectionHistory L WHERE FieldName=? AND ({1})", this.Parent.SQLTablePrefix, this.Parent.UseRepositoryFragment), dbDataParameters));
            }
            catch (Exception e)
            {
                LogManager.LogDebug(e);
                return null;
            }
        }


        /// <summary>
        /// Main connection-log search. Each populated filter field adds one condition and its
        /// parameter in the same order. With no field set it returns an empty array instead of the
        /// whole table. Offline also yields an empty array.
        /// </summary>
        public override ConnectionLogEntity[] GetLog(LogFilter filter)
        {
            if (OfflineManager.IsOffline)
            {
                return new ConnectionLogEntity[0];
            }

            var conditions = new List<string>();
            var dbDataParameters = new List<IDbDataParameter>();
            DateTime? date;

            #region Build Filter

            // Exact match on the connection, when the filter names one.
            if (filter.ConnectionID != null)
            {
                conditions.Add("L.ConnectionID = ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@p1", filter.ConnectionID.Value));
            }

            date = filter.StartDate;
            if (date != null)
            {
                conditions.Add("L.StartDateTime >= ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@p2", filter.StartDate.Value));
            }

            // As in the administration search, both end bounds compare StartDateTime. A session
            // that began before EndDate is returned even if it ran past it.
            date = filter.EndDate;
            if (date != null)
            {
                conditions.Add("L.StartDateTime <= ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@p3", filter.EndDate.Value));
            }

            date = filter.StartDateUTC;
            if (date != null)
            {
                conditions.Add("L.StartDateTimeUTC >= ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@p4", filter.StartDateUTC.Value));
            }

            date = filter.EndDateUTC;
            if (date != null)
            {
                conditions.Add("L.StartDateTimeUTC <= ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@p5", filter.EndDateUTC.Value));
            }

            // UserName, MachineName, TicketNumber, ConnectionName and LoggedUserName are matched
            // with LIKE as given. GroupName, Message, Comment, Prompt and ClosePrompt further down
            // are wrapped in '%' by LikeEscapeString.
            if (!string.IsNullOrEmpty(filter.UserName))
            {
                conditions.Add("L.Username LIKE ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@p6", filter.UserName));
            }

            if (!string.IsNullOrEmpty(filter.MachineName))
            {
                conditions.Add("L.MachineName LIKE ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@machine", filter.MachineName));
            }

            if (!string.IsNullOrEmpty(filter.TicketNumber))
            {
                conditions.Add("L.TicketNumber LIKE ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@ticket", filter.TicketNumber));
            }

            if (!string.IsNullOrEmpty(filter.ConnectionName))
            {
                conditions.Add("L.ConnectionName LIKE ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@ConnectionName", filter.ConnectionName));
            }

            if (!string.IsNullOrEmpty(filter.LoggedUserName))
            {
                conditions.Add("L.LoggedUserName LIKE ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@loggedUser", filter.LoggedUserName));
            }

            // Wrapped match: "Prod" becomes "%Prod%", so any group name containing it is returned.
            if (!string.IsNullOrEmpty(filter.GroupName))
            {
                conditions.Add("L.GroupName LIKE ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@GroupName", LikeEscapeString(filter.GroupName)));
            }

            if (!string.IsNullOrEmpty(filter.Message))
            {
                conditions.Add("L.Message LIKE ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@Message", LikeEscapeString(filter.Message)));
            }

            if (!string.IsNullOrEmpty(filter.Comment))
            {
                conditions.Add("L.Comment LIKE ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@Comment", LikeEscapeString(filter.Comment)));
            }

            if (!string.IsNullOrEmpty(filter.Prompt))
            {
                conditions.Add("L.Prompt LIKE ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@Prompt", LikeEscapeString(filter.Prompt)));
            }

            if (!string.IsNullOrEmpty(filter.ClosePrompt))
            {
                conditions.Add("L.ClosePrompt LIKE ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@ClosePrompt", LikeEscapeString(filter.ClosePrompt)));
            }

            // The outer IsNullOrEmpty test means that only a whitespace-only RepositoryID reaches
            // the default-id branch below.
            if (!string.IsNullOrEmpty(filter.RepositoryID))
            {
                // Rows whose RepositoryID is NULL are treated as belonging to the default
                // repository. Filtering on the default id therefore returns both NULL rows and
                // rows stamped with that id.
                conditions.Add("COALESCE(L.RepositoryID, ?) = ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@defaultRepoId", ConnectionDefinitionManager.DefaultRepositoryID));
                // new Guid throws FormatException when RepositoryID is not a GUID string, and that
                // exception leaves this method.
                dbDataParameters.Add(this.Parent.CreateParameter("@repoId", new Guid(string.IsNullOrWhiteSpace(filter.RepositoryID)
                    ? ConnectionDefinitionManager.DefaultRepositoryID.ToString()
                    : filter.RepositoryID)));
            }

            // Guards against an unfiltered read of the whole log.
            if (conditions.Count == 0)
            {
                return new ConnectionLogEntity[0];
            }

            #endregion

            // The conditions are combined by BuildPredicates, and the parameters are passed in the
            // order they were collected.
            return LogConverterHelper.ToConnectionLogEntities(this.Parent.GetData(string.Format("SELECT L.* FROM {0}ConnectionLog L WHERE {1}", this.Parent.SQLTablePrefix, DatabaseConnectionDataSource.BuildPredicates(conditions)), dbDataParameters.ToArray()));
        }

        /// <summary>
        /// Distinct MachineName values from ConnectionLog, limited to the current repository.
        /// </summary>
        public override string[] GetMachineNames()
        {
            var query = "MachineName";
            return this.GetDistinctColumnValue(query);
        }

        /// <summary>
        /// Lists one connection's log rows that started within the window beginning at the start of
        /// the day six days ago. Each row gets ClosedTime, the seconds until the next later row of
        /// that connection with MessageType 4, or until now if there is none. Offline returns null
        /// rather than an empty array.
        /// </summary>
        public override ConnectionLogEntity[] GetOpenedConnectionInfo(Guid connectionID)
        {
            if (OfflineManager.IsOffline)
            {
                return null;
            }

            // The names are out of order (p1, p3, p2, p4) because they follow placeholder
            // position. The first two feed the correlated subquery (MessageType, then its date
            // bound). The last two feed the outer WHERE (connection id, then its date bound). Both
            // dates are computed from DateTime.Now, so the window always starts six days back.
            var dbDataParameters = new[] {
                this.Parent.CreateParameter("@p1",4),
                this.Parent.CreateParameter("@p3",DateUtils.GetStartOfDay(DateTime.Now.AddDays(-6))),
                this.Parent.CreateParameter("@p2",connectionID),
                this.Parent.CreateParameter("@p4",DateUtils.GetStartOfDay(DateTime.Now.AddDays(-6))) };

            // The inner query attaches CloseTime to each row: the EndDateTime of the earliest
            // later row for the same connection with the given MessageType, or NOW() when none
            // exists. The outer query turns it into ClosedTime in seconds. For example, a start at
            // 10:00 with a close at 10:05 gives 300. A negative difference becomes NULL.
            // Application is cut to its first 280 characters.
            string query = @"SELECT [ID]
      ,[Username]
      ,[MachineName]
      ,[Message]
      ,[MessageType]
      ,[ConnectionName]
      ,[ConnectionTypeName]
      ,[ConnectionID]
      ,[StartDateTime]
      ,[EndDateTime]
      ,[StartDateTimeUTC]
      ,[EndDateTimeUTC]
      ,[GroupName]
      ,[Comment]
      ,[LoggedUserName]
      ,[ConnectionUserName]
      ,[Prompt]
      ,[SecurityGroup]
      ,[Cost]
      ,[Data]
      ,[UserInfoID]
      ,[SupportClose]
      ,[CloseMode]
      ,[OpenMode]
      ,[HostName]
	  , CASE WHEN Application IS NULL
      THEN NULL
      ELSE LEFT(Application, 280) 
      END AS Application
      ,[Version]
      ,[IsEmbedded]
      ,[RepositoryID]
	  ,[TicketNumber]
      ,CASE WHEN CloseTime IS NULL
      THEN NULL
	  WHEN (TIMESTAMPDIFF(SECOND,StartDateTime,CloseTime) < 0)
      THEN NULL
      ELSE (TIMESTAMPDIFF(SECOND,StartDateTime,CloseTime)) END AS ClosedTime
  FROM (
 SELECT [ID]
      ,[Username]
      ,[MachineName]
      ,[Message]
      ,[MessageType]
      ,[ConnectionName]
      ,[ConnectionTypeName]
      ,[ConnectionID]
      ,[StartDateTime]
      ,[EndDateTime]
      ,[StartDateTimeUTC]
      ,[EndDateTimeUTC]
      ,[GroupName]
      ,[Comment]
      ,[LoggedUserName]
      ,[ConnectionUserName]
      ,[Prompt]
      ,[SecurityGroup]
      ,[Cost]
      ,[Data]
      ,[UserInfoID]
      ,[SupportClose]
      ,[CloseMode]
      ,[OpenMode]
      ,[HostName]
      ,[Application]
      ,[Version]
      ,[IsEmbedded]
      ,[RepositoryID]
	  ,[TicketNumber]
	  , COALESCE((SELECT [EndDateTime] FROM {0}ConnectionLog L WHERE (L.MessageType = ? AND L.ConnectionID = L0.ConnectionID AND L.StartDateTime > L0.StartDateTime and L.StartDateTime > ? AND ({1}))
         ORDER BY L.ConnectionID, L.StartDateTime LIMIT 1),NOW()) AS CloseTime
FROM {0}ConnectionLog L0
    WHERE ConnectionID = ? AND StartDateTime > ?  AND ({2}) ) as L1";

            // The same repository fragment is formatted twice. {1} scopes the subquery on alias L.
            // {2} is a copy with every "L." replaced by "L0.", so it applies to the outer row
            // alias instead.
            return LogConverterHelper.ToConnectionLogEntities(this.Parent.GetData(string.Format(query, this.Parent.SQLTablePrefix, this.Parent.UseRepositoryFragment, this.Parent.UseRepositoryFragment.Replace("L.", "L0.")), dbDataParameters));
        }

        /// <summary>
        /// Same CloseTime and ClosedTime computation as GetOpenedConnectionInfo, but across all
        /// connections. It keeps only outer rows whose MessageType equals
        /// ConnectionLogMessage.ConnectionOpened and that started within the same six-day window.
        /// Offline yields an empty array.
        /// </summary>
        public override ConnectionLogEntity[] GetOpenedConnections()
        {
            if (OfflineManager.IsOffline)
            {
                return new ConnectionLogEntity[0];
            }

            // The order is subquery MessageType 4, subquery date bound, then outer MessageType
            // ConnectionOpened and outer date bound, matching the four placeholders from top to
            // bottom.
            var dbDataParameters = new[] {
                this.Parent.CreateParameter("@p1",4),
                this.Parent.CreateParameter("@p3",DateUtils.GetStartOfDay(DateTime.Now.AddDays(-6))),
                this.Parent.CreateParameter("@p4",ConnectionLogMessage.ConnectionOpened),
                this.Parent.CreateParameter("@p5",DateUtils.GetStartOfDay(DateTime.Now.AddDays(-6)))
            };

            string query = @"SELECT [ID]
      ,[Username]
      ,[MachineName]
      ,[Message]
      ,[MessageType]
      ,[ConnectionName]
      ,[ConnectionTypeName]
      ,[ConnectionID]
      ,[StartDateTime]
      ,[EndDateTime]
      ,[StartDateTimeUTC]
      ,[EndDateTimeUTC]
      ,[GroupName]
      ,[Comment]
      ,[LoggedUserName]
      ,[ConnectionUserName]
      ,[Prompt]
      ,[SecurityGroup]
      ,[Cost]
      ,[Data]
      ,[UserInfoID]
      ,[SupportClose]
      ,[CloseMode]
      ,[OpenMode]
      ,[HostName]
	  , CASE WHEN Application IS NULL
      THEN NULL
      ELSE LEFT(Application, 280) 
      END AS Application
      ,[Version]
      ,[IsEmbedded]
      ,[RepositoryID]
	  ,[TicketNumber]
      ,CASE WHEN CloseTime IS NULL
      THEN NULL
	  WHEN (TIMESTAMPDIFF(SECOND,StartDateTime,CloseTime) < 0)
      THEN NULL
      ELSE (TIMESTAMPDIFF(SECOND,StartDateTime,CloseTime)) END AS ClosedTime
  FROM (
 SELECT [ID]
      ,[Username]
      ,[MachineName]
      ,[Message]
      ,[MessageType]
      ,[ConnectionName]
      ,[ConnectionTypeName]
      ,[ConnectionID]
      ,[StartDateTime]
      ,[EndDateTime]
      ,[StartDateTimeUTC]
      ,[EndDateTimeUTC]
      ,[GroupName]
      ,[Comment]
      ,[LoggedUserName]
      ,[ConnectionUserName]
      ,[Prompt]
      ,[SecurityGroup]
      ,[Cost]
      ,[Data]
      ,[UserInfoID]
      ,[SupportClose]
      ,[CloseMode]
      ,[OpenMode]
      ,[HostName]
      ,[Application]
      ,[Version]
      ,[IsEmbedded]
      ,[RepositoryID]
	  ,[TicketNumber]
	  , COALESCE((SELECT [EndDateTime] FROM {0}ConnectionLog L WHERE (L.MessageType = ? AND L.ConnectionID = L0.ConnectionID AND L.StartDateTime > L0.StartDateTime and L.StartDateTime > ? AND ({1}))
          ORDER BY L.ConnectionID, L.StartDateTime LIMIT 1),NOW()) AS CloseTime
FROM {0}ConnectionLog L0
    WHERE MessageType = ? AND StartDateTime > ?  AND ({2}) ) as L1";

            // The fragment is formatted as in GetOpenedConnectionInfo: as-is for the subquery
            // alias L and rewritten to L0 for the outer rows.
            return LogConverterHelper.ToConnectionLogEntities(this.Parent.GetData(string.Format(query, this.Parent.SQLTablePrefix, this.Parent.UseRepositoryFragment, this.Parent.UseRepositoryFragment.Replace("L.", "L0.")), dbDataParameters));
        }

        /// <summary>
        /// Lists recording episodes filtered by connection and by an inclusive StartDateTime range.
        /// It returns an empty array offline or when no filter field is set.
        /// </summary>
        public override SessionRecordingEpisodeEntity[] GetRecordingEpisodes(SessionRecordingFilter filter)
        {
            if (OfflineManager.IsOffline)
            {
                return new SessionRecordingEpisodeEntity[0];
            }

            var conditions = new List<string>();
            var dbDataParameters = new List<IDbDataParameter>();

            if (filter.ConnectionID != null)
            {
                conditions.Add("R.ConnectionID = ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@p1", filter.ConnectionID.Value));
            }

            var startDate = filter.StartDate;
            if (startDate != null)
            {
                conditions.Add("R.StartDateTime >= ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@p2", filter.StartDate.Value));
            }

            var endDate = filter.EndDate;
            if (endDate != null)
            {
                conditions.Add("R.StartDateTime <= ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@p3", filter.EndDate.Value));
            }

            // Without any condition nothing is queried, so an empty filter never returns every
            // episode.
            if (conditions.Count == 0)
            {
                return new SessionRecordingEpisodeEntity[0];
            }

            // Rows are read from the prefixed ConnectionLog table under alias R. {0} also prefixes
            // the last selected column name. The rows are converted by
            // ToSessionRecordingEpisodeEntity.
            return ToSessionRecordingEpisodeEntity(Parent.GetData(string.Format("SELECT R.ID,R.RepositoryID,R.ConnectionID,R.ConnectionName,R.StartDateTime,R.EndDateTime,R.Duration,R.{0}RecordingEpisode FROM {0}ConnectionLog R WHERE {1}", Parent.SQLTablePrefix, DatabaseConnectionDataSource.BuildPredicates(conditions)), dbDataParameters.ToArray()));
        }

        /// <summary>
        /// Searches the ServerLog table, newest ID first. A null filter yields an empty array. Each
        /// set field adds a typed parameter, and the subclass hook AddCustomWhereFilters appends
        /// its own conditions last.
        /// </summary>
        public override LogMessageEntity[] GetServerLogs(LogServerFilter filter)
        {

            // A null filter returns an empty array before any SQL is built.
            if (filter == null)
            {
                return new LogMessageEntity[0];
            }

            var conditions = new List<string>();
            var dbDataParameters = new List<IDbDataParameter>();
            string query = @"SELECT L.* FROM {0}ServerLog L WHERE {1} ORDER BY L.ID DESC ";

            // Category and MessageType are bound explicitly as Int32.
            if (filter.Category != null)
            {
                conditions.Add("L.Category = ?");

                dbDataParameters.Add(this.Parent.CreateParameter("@Category", DbType.Int32, filter.Category.Value));
            }


            if (filter.MessageType != null)
            {
                conditions.Add("L.MessageType = ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@MessageType", DbType.Int32, filter.MessageType.Value));
            }

            if (!string.IsNullOrEmpty(filter.UserName))
            {
                conditions.Add("L.Username LIKE ?");
                // Unlike the connection-log search, UserName is wrapped here, so a partial name
                // matches. The parameter size is declared as 255 characters; the Text parameter
                // below declares 1024.
                dbDataParameters.Add(this.Parent.CreateParameter("@user", DbType.String, this.LikeEscapeString(filter.UserName), 255));
            }

            if (!string.IsNullOrEmpty(filter.Text))
            {
                conditions.Add("L.Message LIKE ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@txt", DbType.String, this.LikeEscapeString(filter.Text), 1024));
            }

            // With both dates set, the range is inclusive on both ends. ToDate is stretched to the
            // last millisecond of its day so the whole day counts.
            if (filter.FromDate != null && filter.ToDate != null)
            {
                conditions.Add("L.CreationDate between ? AND ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@dtfrom", DbType.DateTime, filter.FromDate.Value));

                // For example, a ToDate of midnight becomes 23:59:59.999 on that same day. This
                // stretch applies only in the two-date branch; a lone ToDate below is used as
                // given.
                var toDateWithDays = filter.ToDate.Value.AddDays(1).AddMilliseconds(-1);
                dbDataParameters.Add(this.Parent.CreateParameter("@dtto", DbType.DateTime, toDateWithDays));
            }
            else if (filter.FromDate != null)
            {
                conditions.Add("L.CreationDate >= ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@dtfrom", DbType.DateTime, filter.FromDate.Value));

            }
            else if (filter.ToDate != null)
            {
                // A lone ToDate is compared as given, so with a midnight value nothing later that
                // day matches.
                conditions.Add("L.CreationDate <= ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@dtto", DbType.DateTime, filter.ToDate.Value));
            }

            // Runs after the built-in conditions, so any parameters the hook adds line up with the
            // placeholders it appends at the end.
            this.AddCustomWhereFilters(filter, conditions, dbDataParameters);

            string conditionsList;
            // Conditions are ANDed inside parentheses. With none, "1=1" keeps the WHERE clause
            // valid and returns every server log row.
            if (conditions.Count > 0)
            {
                conditionsList = "(" + string.Join(" AND ", conditions) + ")";
            }
            else
            {
                conditionsList = "1=1";
            }

            // Rows are converted by ToLogMessageEntities, which returns an empty array for a null
            // table.
            return ToLogMessageEntities(this.Parent.GetData(string.Format(query, this.Parent.SQLTablePrefix, conditionsList), dbDataParameters.ToArray()));
        }

        /// <summary>
        /// Distinct Username values from ConnectionLog, limited to the current repository.
        /// </summary>
        public override string[] GetUserNames()
        {
            var query = "Username";
            return this.GetDistinctColumnValue(query);
        }

        /// <summary>
        /// Completes the ConnectionLog row whose ID is info.ResultID, the same id
        /// InsertLog(LogConnectionOpenedInfo) wrote. It sets end times, close mode, close prompt,
        /// active time and ticket number. Offline or null input does nothing. Database errors are
        /// always rethrown, and they are silently logged first when info.HandleException is set.
        /// </summary>
        public override void LogConnectionClosed(LogConnectionClosedInfo info)
        {
            if (OfflineManager.IsOffline)
            {
                return;
            }

            if (info == null)
            {
                return;
            }

            // DBNull for the start time means the COALESCE below leaves StartDateTime unchanged.
            object startDateTime = DBNull.Value;
            string loggedUserName = null;
            // For a known close mode, the start time can fill a missing StartDateTime and the
            // current Windows user is recorded. For Unknown, LoggedUserName is still overwritten,
            // with whatever ToDBString gives for null.
            if (info.CloseMode != LogConnectionClosedMode.Unknown)
            {
                startDateTime = info.StartDateTime;
                loggedUserName = SecurityManager.CurrentWindowsUserName;
            }

            // The order must match the SET list and then the WHERE: EndDateTime, EndDateTimeUTC,
            // StartDateTime, LoggedUserName, CloseMode, ClosePrompt, ActiveTime, TicketNumber,
            // then ID.
            var dbDataParameters = new[]
            {
                this.Parent.CreateParameter("@endDateTime", info.EndDateTime),
                this.Parent.CreateParameter("@endDateTimeUtc", info.EndDateTimeUtc),
                this.Parent.CreateParameter("@p2", startDateTime),
                this.Parent.CreateParameter("@p3", SubDataSource.ToDBString(loggedUserName)),
                this.Parent.CreateParameter("@p4", info.CloseMode),
                this.Parent.CreateParameter("@p5", info.ClosePrompt),
                this.Parent.CreateParameter("@p6", info.ActiveTime),
                this.Parent.CreateParameter("@p7", info.TicketNumber),
                this.Parent.CreateParameter("@p8", info.ResultID)
            };

            // coalesce(StartDateTime, ?) writes the supplied start only when the stored value is
            // NULL. An existing start time is never replaced.
            string query = "UPDATE {0}ConnectionLog SET EndDateTime=?,EndDateTimeUTC=?,StartDateTime=coalesce(StartDateTime,?), LoggedUserName=?,CloseMode=?,ClosePrompt=?,ActiveTime=?,TicketNumber=? WHERE ID=?";

            try
            {
                this.Parent.ExecuteNonQuery(string.Format(query, this.Parent.SQLTablePrefix), dbDataParameters);
            }
            catch (Exception e)
            {
                if (info.HandleException)
                {
                    LogManager.LogSilentError(e);
                }
                // Rethrown either way. HandleException only decides whether the error is logged
                // silently before it propagates.
                throw;
            }
        }

        /// <summary>
        /// Inserts one chunk of a session recording into SessionRecordingChunk. It returns false
        /// offline, for null info, without a database parent, or on any failure, which is logged
        /// silently; otherwise it returns true.
        /// </summary>
        public override bool SaveRecording(SessionRecordingInfo info)
        {
            if (OfflineManager.IsOffline)
            {
                return false;
            }

            if (info == null)
            {
                return false;
            }

            // Here 'connection' is the parent data source, not a database connection.
            var connection = this.Parent as DatabaseConnectionDataSource;
            if (connection == null)
            {
                // must be database to save recordings
                return false;
            }

            try
            {
                // Every value is read through info.GetAttribute, in the order of the INSERT column
                // list. The Data attribute is Base64-decoded into bytes, so a malformed string
                // throws FormatException and the method returns false. CreationDate is stamped in
                // UTC at insert time.
                var dbDataParameters = new[]
                {
                    connection.CreateParameter("@ID", info.GetAttribute(SessionRecordingInfo.ID)),
                    connection.CreateParameter("@ConnectionID", info.GetAttribute(SessionRecordingInfo.ConnectionID)),
                    connection.CreateParameter("@ConnectionName", info.GetAttribute(SessionRecordingInfo.ConnectionName)),
                    connection.CreateParameter("@RepositoryID", info.GetAttribute(SessionRecordingInfo.RepositoryID)),
                    connection.CreateParameter("@StartDateTime", info.GetAttribute(SessionRecordingInfo.StartDateTime)),
                    connection.CreateParameter("@EndDateTime", info.GetAttribute(SessionRecordingInfo.EndDateTime)),
                    connection.CreateParameter("@Duration", info.GetAttribute(SessionRecordingInfo.Duration)),
                    connection.CreateParameter("@RecordingChunk", Convert.FromBase64String(info.GetAttribute(SessionRecordingInfo.Data))),
                    connection.CreateParameter("@ChunkSequence", info.GetAttribute(SessionRecordingInfo.ChunkSequence)),
                    connection.CreateParameter("@CreationDate", DateTime.UtcNow)
                };

                // Ten placeholders, matching the ten parameters above in column order.
                connection.ExecuteNonQuery($"INSERT {Parent.SQLTablePrefix}SessionRecordingChunk(ID,ConnectionID,ConnectionName,RepositoryID,StartDateTime,EndDateTime,Duration,RecordingChunk,ChunkSequence,CreationDate) VALUES(?,?,?,?,?,?,?,?,?,?)", dbDataParameters);
            }
            catch (Exception e)
            {
                // Any failure, including a bad Base64 payload, is logged without interrupting the
                // caller and reported only through the return value.
                LogManager.LogSilentError(e);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Rewrites the editable fields of an existing ConnectionLog row identified by its ID.
        /// Status is stored in the MessageType column. Offline or null input does nothing, and
        /// failures are logged silently rather than thrown.
        /// </summary>
        public override void UpdateLog(ConnectionLogEntity connectionLog)
        {
            if (OfflineManager.IsOffline)
            {
                return;
            }

            if (connectionLog == null)
            {
                return;
            }


            // Status passes through ToDBString, while Comment, Prompt, ClosePrompt and
            // TicketNumber are passed as they are. The id parameter comes last to match the WHERE
            // clause.
            var dbDataParameters = new[]
            {
                this.Parent.CreateParameter("@status",  SubDataSource.ToDBString(connectionLog.Status)),
                this.Parent.CreateParameter("@comment",  connectionLog.Comment),
                this.Parent.CreateParameter("@prompt",  connectionLog.Prompt),
                this.Parent.CreateParameter("@closePrompt",  connectionLog.ClosePrompt),
                this.Parent.CreateParameter("@ticketNumber",  connectionLog.TicketNumber),
                this.Parent.CreateParameter("@id",  connectionLog.ID)
            };

            // The placeholders in this statement are @ names rather than '?'.
            string query = @"UPDATE {0}ConnectionLog SET MessageType = @status, Comment = @comment, Prompt = @prompt, ClosePrompt = @closePrompt, TicketNumber = @ticketNumber WHERE ID = @id";

            try
            {
                this.Parent.ExecuteNonQuery(string.Format(query, this.Parent.SQLTablePrefix), dbDataParameters);
            }
            catch (Exception e)
            {
                // The error is swallowed after logging, so the caller gets no signal that the
                // update failed.
                LogManager.LogSilentError(e);
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Builds one LogMessageEntity per row through FromDataRow. A null table gives an empty
        /// array, so callers never receive null from this helper.
        /// </summary>
        protected static LogMessageEntity[] ToLogMessageEntities(DataTable dataTable)
        {
            if (dataTable == null)
            {
                return new LogMessageEntity[0];
            }

            List<LogMessageEntity> list = new List<LogMessageEntity>();

            foreach (DataRow rows in dataTable.Rows)
            {
                var log = new LogMessageEntity();
                log.FromDataRow(rows);
                list.Add(log);
            }
            return list.ToArray();
        }
        /// <summary>
        /// Same conversion as ToLogMessageEntities, for recording episodes. A null table gives an
        /// empty array.
        /// </summary>
        protected static SessionRecordingEpisodeEntity[] ToSessionRecordingEpisodeEntity(DataTable dataTable)
        {
            if (dataTable == null)
            {
                return new SessionRecordingEpisodeEntity[0];
            }

            List<SessionRecordingEpisodeEntity> list = new List<SessionRecordingEpisodeEntity>();

            foreach (DataRow rows in dataTable.Rows)
            {
                SessionRecordingEpisodeEntity log = new SessionRecordingEpisodeEntity();
                log.FromDataRow(rows);
                list.Add(log);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Extension point that GetServerLogs calls after its own conditions. By default it adds
        /// the repository condition: NULL RepositoryID counts as the default repository, and a
        /// whitespace-only id is replaced by the default id. A non-GUID id makes new Guid throw. An
        /// override must add conditions and parameters in matching order.
        /// </summary>
        protected virtual void AddCustomWhereFilters(LogServerFilter filter, List<string> conditions, List<IDbDataParameter> dbDataParameters)
        {
            if (!string.IsNullOrEmpty(filter.RepositoryID))
            {
                conditions.Add("COALESCE(L.RepositoryID, ?) = ?");
                dbDataParameters.Add(this.Parent.CreateParameter("@defaultRepoId", ConnectionDefinitionManager.DefaultRepositoryID));
                dbDataParameters.Add(this.Parent.CreateParameter("@repoId", new Guid(string.IsNullOrWhiteSpace(filter.RepositoryID)
                        ? ConnectionDefinitionManager.DefaultRepositoryID.ToString()
                        : filter.RepositoryID)));
            }
        }

        /// <summary>
        /// Writes one ServerLog row. Offline, a null info or a null Message skips the write. The
        /// Windows user name, machine name and a UTC creation time are added automatically. Any
        /// error is logged silently and not rethrown.
        /// </summary>
        protected override void InsertLog(LogServerInfo info)
        {
            if (OfflineManager.IsOffline)
            {
                return;
            }

            // A null Message alone is enough to skip the write, even when the other fields are
            // set.
            if (info == null || (info.Message == null))
            {
                return;
            }
            // Nine placeholders, filled in the order of the nine parameters below.
            const string SQL = "INSERT INTO {0}ServerLog (Message,Username,Title,Category,MessageType,MachineName,ConnectionID,Context,CreationDate) VALUES (?,?,?,?,?,?,?,?,?)";

            try
            {
                // Username and MachineName come from the running process, not from info. The
                // @ConnectionID slot is filled from SecurityManager.UserInfoID, or null when its
                // string form is empty.
                var dbDataParameters = new[]
                {
                    this.Parent.CreateParameter("@Message",info.Message),
                    this.Parent.CreateParameter("@Username", SubDataSource.ToDBString(SecurityManager.CurrentWindowsUserName)),
                    this.Parent.CreateParameter("@Title",SubDataSource.ToDBString(info.Title)),
                    this.Parent.CreateParameter("@Category",info.MessageCategory),
                    this.Parent.CreateParameter("@MessageType",info.MessageType),
                    this.Parent.CreateParameter("@MachineName", SubDataSource.ToDBString(Environment.MachineName)),
                    this.Parent.CreateParameter("@ConnectionID",  string.IsNullOrEmpty(SecurityManager.UserInfoID.ToString()) ?  (object) null : SubDataSource.ToDBString(SecurityManager.UserInfoID)),
                    this.Parent.CreateParameter("@Context",info.ContextID),
                    this.Parent.CreateParameter("@CreationDate",DateTime.UtcNow)

                };

                this.Parent.ExecuteNonQuery(string.Format(SQL, this.Parent.SQLTablePrefix), dbDataParameters);
            }
            catch (Exception e)
            {
                // Failures in building the parameters or executing the insert are both caught
                // here.
                LogManager.LogSilentError(e);
            }
        }


        #region Macro-Script Log (Execute) 

        /// <summary>
        /// Records a macro or script execution against a connection as a ConnectionLog row with
        /// MessageType MacroScriptExecute. The row gets a new Guid id, no end time, and no prompt
        /// or ticket. Errors are rethrown, and they are logged silently first when
        /// info.HandleException is set.
        /// </summary>
        protected override void InsertLog(LogMacroScriptToolExecutionInfo info)
        {
            if (OfflineManager.IsOffline)
            {
                return;
            }

            if (info == null)
            {
                return;
            }

            var connection = info.Connection;

            // The security group is read from the connection before the parameter list is built
            // and is stored in the SecurityGroup column.
            var securityGroup = GetSecurityGroup(connection);

            // The 31 entries follow CreateConnectionLogSQL's column order. Fields that do not
            // apply to a script run are DBNull and SupportClose is false. HostName uses the
            // connection's expanded host, and Application and Version describe the running client.
            var dbDataParameters = new[]
            {
                this.Parent.CreateParameter("@ID",Guid.NewGuid()),// DO NOT CHANGE THE ORDER OF PARAM
                this.Parent.CreateParameter("@Username",SubDataSource.ToDBString(SecurityManager.CurrentWindowsUserName)),
                this.Parent.CreateParameter("@MachineName", SubDataSource.ToDBString(Environment.MachineName)),
                this.Parent.CreateParameter("@Message",SubDataSource.ToDBString(info.Message)),
                this.Parent.CreateParameter("@MessageType",ConnectionLogMessage.MacroScriptExecute),
                this.Parent.CreateParameter("@ConnectionName",SubDataSource.ToDBString(GetConnectionName(connection))),
                this.Parent.CreateParameter("@ConnectionTypeName",SubDataSource.ToDBString(connection.ConnectionTypeName)),
                this.Parent.CreateParameter("@ConnectionID", connection.ID),
                this.Parent.CreateParameter("@StartDateTime", info.StartDateTime), 
                this.Parent.CreateParameter("@EndDateTime", DBNull.Value),
                this.Parent.CreateParameter("@StartDateTimeUTC", info.StartDateTimeUtc),
                this.Parent.CreateParameter("@EndDateTimeUTC", DBNull.Value),
                this.Parent.CreateParameter("@GroupName",SubDataSource.ToDBString(GetConnectionGroup(connection))),
                this.Parent.CreateParameter("@Comment",SubDataSource.ToDBString(info.Comment)),
                this.Parent.CreateParameter("@LoggedUserName",SubDataSource.ToDBString(SecurityManager.CurrentLoggedUserName)),
                this.Parent.CreateParameter("@ConnectionUserName",SubDataSource.ToDBString(ConnectionTypeManager.GetHostUserName(info.Connection,false))),
                this.Parent.CreateParameter("@Prompt",DBNull.Value),
                this.Parent.CreateParameter("@SecurityGroup",securityGroup),
                this.Parent.CreateParameter("@Cost", DBNull.Value),
                this.Parent.CreateParameter("@Data",DBNull.Value),
                this.Parent.CreateParameter("@UserInfoID",SubDataSource.ToDBString(SecurityManager.UserInfoID)),
                this.Parent.CreateParameter("@SupportClose",false),
                this.Parent.CreateParameter("@CloseMode",DBNull.Value),
                this.Parent.CreateParameter("@OpenMode",DBNull.Value),
                this.Parent.CreateParameter("@HostName",SubDataSource.ToDBString(connection.HostExpanded)),
                this.Parent.CreateParameter("@Application", SubDataSource.ToDBString(ApplicationManager.Descriptor.ClientApplication.ToString())),
                this.Parent.CreateParameter("@Version", SubDataSource.ToDBString(ApplicationManager.Version)),
                this.Parent.CreateParameter("@IsEmbedded", DBNull.Value),
                this.Parent.CreateParameter("@RepositoryID",SubDataSource.ToDBGuid(info.RepositoryID)),
                this.Parent.CreateParameter("@TicketNumber", DBNull.Value),
                this.Parent.CreateParameter("@CreationDate",DateTime.UtcNow)

            };

            try
            {
                // Formatting CreateConnectionLogSQL only injects the table prefix; every value
                // travels as a parameter.
                this.Parent.ExecuteNonQuery(string.Format(CreateConnectionLogSQL, Parent.SQLTablePrefix), dbDataParameters);
            }
            catch (Exception e)
            {
                if (info.HandleException)
                {
                    LogManager.LogSilentError(e);
                }
                throw;
            }
        }


        #endregion

        #region Administration Log

        /// <summary>
        /// Writes an administration audit entry into ConnectionLog. MessageType is taken from
        /// info.LogMessage and every connection-specific column is DBNull. Errors are rethrown, and
        /// they are logged silently first when info.HandleException is set.
        /// </summary>
        protected override void InsertLog(LogAdministrationAuditInfo info)
        {
            if (OfflineManager.IsOffline)
            {
                return;
            }

            if (info == null)
            {
                return;
            }

            // A non-empty Name is appended in parentheses. For example, Message "Entry deleted"
            // with Name "Server A" is stored as "Entry deleted (Server A)".
            string appendDataName = string.IsNullOrEmpty(info.Name) ? string.Empty : " (" + info.Name + ")";

            // ConnectionID is DBNull here. That NULL is what GetDeleteLogCommandText's
            // "L.ConnectionID IS NULL" and "IS NOT NULL" tests use to include or exclude
            // administration rows.
            var dbDataParameters = new[]
            {
                this.Parent.CreateParameter("@ID",Guid.NewGuid()),// DO NOT CHANGE THE ORDER OF PARAM
                this.Parent.CreateParameter("@Username",SubDataSource.ToDBString(SecurityManager.CurrentWindowsUserName)),
                this.Parent.CreateParameter("@MachineName", SubDataSource.ToDBString(Environment.MachineName)),
                this.Parent.CreateParameter("@Message",SubDataSource.ToDBString(info.Message + appendDataName)),
                this.Parent.CreateParameter("@MessageType",info.LogMessage),
                this.Parent.CreateParameter("@ConnectionName", DBNull.Value),
                this.Parent.CreateParameter("@ConnectionTypeName", DBNull.Value),
                this.Parent.CreateParameter("@ConnectionID",  DBNull.Value),
                this.Parent.CreateParameter("@StartDateTime", info.StartDateTime), 
                this.Parent.CreateParameter("@EndDateTime", DBNull.Value),
                this.Parent.CreateParameter("@StartDateTimeUTC", info.StartDateTimeUtc),
                this.Parent.CreateParameter("@EndDateTimeUTC", DBNull.Value),
                this.Parent.CreateParameter("@GroupName", DBNull.Value),
                this.Parent.CreateParameter("@Comment",SubDataSource.ToDBString(info.Comment)),
                this.Parent.CreateParameter("@LoggedUserName",SubDataSource.ToDBString(SecurityManager.CurrentLoggedUserName)),
                this.Parent.CreateParameter("@ConnectionUserName", DBNull.Value),
                this.Parent.CreateParameter("@Prompt",DBNull.Value),
                this.Parent.CreateParameter("@SecurityGroup",DBNull.Value),
                this.Parent.CreateParameter("@Cost", DBNull.Value),
                this.Parent.CreateParameter("@Data",DBNull.Value),
                this.Parent.CreateParameter("@UserInfoID",SubDataSource.ToDBString(SecurityManager.UserInfoID)),
                this.Parent.CreateParameter("@SupportClose",false),
                this.Parent.CreateParameter("@CloseMode",DBNull.Value),
                this.Parent.CreateParameter("@OpenMode",DBNull.Value),
                this.Parent.CreateParameter("@HostName", DBNull.Value),
                this.Parent.CreateParameter("@Application", SubDataSource.ToDBString(ApplicationManager.Descriptor.ClientApplication.ToString())),
                this.Parent.CreateParameter("@Version", SubDataSource.ToDBString(ApplicationManager.Version)),
                this.Parent.CreateParameter("@IsEmbedded", DBNull.Value),
                this.Parent.CreateParameter("@RepositoryID", SubDataSource.ToDBGuid(info.RepositoryID)),
                this.Parent.CreateParameter("@TicketNumber", DBNull.Value),
                this.Parent.CreateParameter("@CreationDate",DateTime.UtcNow)
            };

            // Same shared INSERT as the other ConnectionLog writers, so this array must also keep
            // all 31 positions.
            try
            {
                this.Parent.ExecuteNonQuery(string.Format(CreateConnectionLogSQL, Parent.SQLTablePrefix), dbDataParameters);
            }
            catch (Exception e)
            {
                if (info.HandleException)
                {
                    LogManager.LogSilentError(e);
                }
                throw;
            }
        }

        #endregion


        #region Connection

        /// <summary>
        /// Writes a general connection event whose MessageType is given by the caller. Both start
        /// and end times come from info, and the prompt and ticket number are passed through. The
        /// connection user name is resolved by ConnectionTypeManager. Errors are rethrown, and they
        /// are logged silently first when info.HandleException is set.
        /// </summary>
        protected override void InsertLog(LogConnectionInfo info, ConnectionLogMessage connectionLogMessage)
        {
            if (OfflineManager.IsOffline)
            {
                return;
            }

            if (info == null)
            {
                return;
            }

            var connection = info.Connection;

            var securityGroup = GetSecurityGroup(connection);

            // Unlike the opened-connection writer, the row id here is a fresh Guid, so
            // LogConnectionClosed cannot later target this row through a ResultID.
            var dbDataParameters = new[]
            {
                this.Parent.CreateParameter("@ID",Guid.NewGuid()), // DO NOT CHANGE THE ORDER OF PARAM
                this.Parent.CreateParameter("@Username",SubDataSource.ToDBString(SecurityManager.CurrentWindowsUserName)),
                this.Parent.CreateParameter("@MachineName", SubDataSource.ToDBString(Environment.MachineName)),
                this.Parent.CreateParameter("@Message",SubDataSource.ToDBString(info.Message)),
                this.Parent.CreateParameter("@MessageType",connectionLogMessage),
                this.Parent.CreateParameter("@ConnectionName",SubDataSource.ToDBString(GetConnectionName(connection))),
                this.Parent.CreateParameter("@ConnectionTypeName",SubDataSource.ToDBString(connection.ConnectionTypeName)),
                this.Parent.CreateParameter("@ConnectionID", connection.ID),
                this.Parent.CreateParameter("@StartDateTime", info.StartDateTime), 
                this.Parent.CreateParameter("@EndDateTime", info.EndDateTime),
                this.Parent.CreateParameter("@StartDateTimeUTC", info.StartDateTimeUtc),
                this.Parent.CreateParameter("@EndDateTimeUTC", info.EndDateTimeUtc),
                this.Parent.CreateParameter("@GroupName",SubDataSource.ToDBString(GetConnectionGroup(connection))),
                this.Parent.CreateParameter("@Comment",SubDataSource.ToDBString(info.Comment)),
                this.Parent.CreateParameter("@LoggedUserName",SubDataSource.ToDBString(SecurityManager.CurrentLoggedUserName)),
                this.Parent.CreateParameter("@ConnectionUserName",SubDataSource.ToDBString(ConnectionTypeManager.GetHostUserName(info.Connection,false))),
                this.Parent.CreateParameter("@Prompt",info.Prompt),
                this.Parent.CreateParameter("@SecurityGroup",securityGroup),
                this.Parent.CreateParameter("@Cost", DBNull.Value),
                this.Parent.CreateParameter("@Data",DBNull.Value),
                this.Parent.CreateParameter("@UserInfoID",SubDataSource.ToDBString(SecurityManager.UserInfoID)),
                this.Parent.CreateParameter("@SupportClose",false),
                this.Parent.CreateParameter("@CloseMode",DBNull.Value),
                this.Parent.CreateParameter("@OpenMode",DBNull.Value),
                this.Parent.CreateParameter("@HostName",SubDataSource.ToDBString(connection.HostExpanded)),
                this.Parent.CreateParameter("@Application", SubDataSource.ToDBString(ApplicationManager.Descriptor.ClientApplication.ToString())),
                this.Parent.CreateParameter("@Version", SubDataSource.ToDBString(ApplicationManager.Version)),
                this.Parent.CreateParameter("@IsEmbedded", DBNull.Value),
                this.Parent.CreateParameter("@RepositoryID", SubDataSource.ToDBGuid(info.RepositoryID)),
                this.Parent.CreateParameter("@TicketNumber", info.TicketNumber),
                this.Parent.CreateParameter("@CreationDate",DateTime.UtcNow)
            };

            // The executed text is the shared INSERT with only the table prefix substituted.
            try
            {
                this.Parent.ExecuteNonQuery(string.Format(CreateConnectionLogSQL, Parent.SQLTablePrefix), dbDataParameters);
            }
            catch (Exception e)
            {
                if (info.HandleException)
                {
                    LogManager.LogSilentError(e);
                }
                throw;
            }
        }

        #endregion

        #region VPN

        /// <summary>
        /// Records a VPN being closed as a ConnectionLog row with MessageType VpnClosed. Start and
        /// end times come from info, and prompt and ticket are DBNull. Errors are rethrown, and
        /// they are logged silently first when info.HandleException is set.
        /// </summary>
        protected override void InsertLog(LogVPNClosedInfo info)
        {
            if (OfflineManager.IsOffline)
            {
                return;
            }

            if (info == null)
            {
                return;
            }

            var connection = info.Connection;

            var securityGroup = GetSecurityGroup(connection);

            // The positional order must stay aligned with CreateConnectionLogSQL; only MessageType
            // and the end-time slots differ from the VPN-opened writer.
            var dbDataParameters = new[]
            {
                this.Parent.CreateParameter("@ID",Guid.NewGuid()),  // DO NOT CHANGE THE ORDER OF PARAM
                this.Parent.CreateParameter("@Username",SubDataSource.ToDBString(SecurityManager.CurrentWindowsUserName)),
                this.Parent.CreateParameter("@MachineName", SubDataSource.ToDBString(Environment.MachineName)),
                this.Parent.CreateParameter("@Message",SubDataSource.ToDBString(info.Message)),
                this.Parent.CreateParameter("@MessageType",ConnectionLogMessage.VpnClosed),
                this.Parent.CreateParameter("@ConnectionName",SubDataSource.ToDBString(GetConnectionName(connection))),
                this.Parent.CreateParameter("@ConnectionTypeName",SubDataSource.ToDBString(connection.ConnectionTypeName)),
                this.Parent.CreateParameter("@ConnectionID", connection.ID),
                this.Parent.CreateParameter("@StartDateTime", info.StartDateTime),
                this.Parent.CreateParameter("@EndDateTime", info.EndDateTime),
                this.Parent.CreateParameter("@StartDateTimeUTC", info.StartDateTimeUtc),
                this.Parent.CreateParameter("@EndDateTimeUTC", info.EndDateTimeUtc),
                this.Parent.CreateParameter("@GroupName",SubDataSource.ToDBString(GetConnectionGroup(connection))),
                this.Parent.CreateParameter("@Comment",SubDataSource.ToDBString(info.Comment)),
                this.Parent.CreateParameter("@LoggedUserName",SubDataSource.ToDBString(SecurityManager.CurrentLoggedUserName)),
                this.Parent.CreateParameter("@ConnectionUserName",SubDataSource.ToDBString(ConnectionTypeManager.GetHostUserName(info.Connection,false))),
                this.Parent.CreateParameter("@Prompt",DBNull.Value),
                this.Parent.CreateParameter("@SecurityGroup",securityGroup),
                this.Parent.CreateParameter("@Cost", DBNull.Value),
                this.Parent.CreateParameter("@Data",DBNull.Value),
                this.Parent.CreateParameter("@UserInfoID",SubDataSource.ToDBString(SecurityManager.UserInfoID)),
                this.Parent.CreateParameter("@SupportClose",false),
                this.Parent.CreateParameter("@CloseMode",DBNull.Value),
                this.Parent.CreateParameter("@OpenMode",DBNull.Value),
                this.Parent.CreateParameter("@HostName",SubDataSource.ToDBString(connection.HostExpanded)),
                this.Parent.CreateParameter("@Application", SubDataSource.ToDBString(ApplicationManager.Descriptor.ClientApplication.ToString())),
                this.Parent.CreateParameter("@Version", SubDataSource.ToDBString(ApplicationManager.Version)),
                this.Parent.CreateParameter("@IsEmbedded", DBNull.Value),
                this.Parent.CreateParameter("@RepositoryID",SubDataSource.ToDBGuid(info.RepositoryID)),
                this.Parent.CreateParameter("@TicketNumber", DBNull.Value),
                this.Parent.CreateParameter("@CreationDate",DateTime.UtcNow)
            };

            try
            {
                this.Parent.ExecuteNonQuery(string.Format(CreateConnectionLogSQL, Parent.SQLTablePrefix), dbDataParameters);
            }
            catch (Exception e)
            {
                if (info.HandleException)
                {
                    LogManager.LogSilentError(e);
                }
                throw;
            }
            
        }

        /// <summary>
        /// Records a VPN being opened as a ConnectionLog row with MessageType VpnOpened. The end
        /// times are left DBNull because the VPN is still up. Errors are rethrown, and they are
        /// logged silently first when info.HandleException is set.
        /// </summary>
        protected override void InsertLog(LogVPNOpenedInfo info)
        {
            if (OfflineManager.IsOffline)
            {
                return;
            }

            if (info == null)
            {
                return;
            }

            var connection = info.Connection;

            var securityGroup = GetSecurityGroup(connection);

            // Same 31-slot layout. EndDateTime and EndDateTimeUTC stay DBNull until another row or
            // update supplies them.
            var dbDataParameters = new[] {
                this.Parent.CreateParameter("@ID",Guid.NewGuid()), // DO NOT CHANGE THE ORDER OF PARAM
                this.Parent.CreateParameter("@Username",SubDataSource.ToDBString(SecurityManager.CurrentWindowsUserName)),
                this.Parent.CreateParameter("@MachineName", SubDataSource.ToDBString(Environment.MachineName)),
                this.Parent.CreateParameter("@Message",SubDataSource.ToDBString(info.Message)),
                this.Parent.CreateParameter("@MessageType",ConnectionLogMessage.VpnOpened),
                this.Parent.CreateParameter("@ConnectionName",SubDataSource.ToDBString(GetConnectionName(connection))),
                this.Parent.CreateParameter("@ConnectionTypeName",SubDataSource.ToDBString(connection.ConnectionTypeName)),
                this.Parent.CreateParameter("@ConnectionID", connection.ID),
                this.Parent.CreateParameter("@StartDateTime", info.StartDateTime),
                this.Parent.CreateParameter("@EndDateTime", DBNull.Value),
                this.Parent.CreateParameter("@StartDateTimeUTC", info.StartDateTimeUtc),
                this.Parent.CreateParameter("@EndDateTimeUTC", DBNull.Value),
                this.Parent.CreateParameter("@GroupName",SubDataSource.ToDBString(GetConnectionGroup(connection))),
                this.Parent.CreateParameter("@Comment",SubDataSource.ToDBString(info.Comment)),
                this.Parent.CreateParameter("@LoggedUserName",SubDataSource.ToDBString(SecurityManager.CurrentLoggedUserName)),
                this.Parent.CreateParameter("@ConnectionUserName",SubDataSource.ToDBString(ConnectionTypeManager.GetHostUserName(info.Connection,false))),
                this.Parent.CreateParameter("@Prompt",DBNull.Value),
                this.Parent.CreateParameter("@SecurityGroup",securityGroup),
                this.Parent.CreateParameter("@Cost", DBNull.Value),
                this.Parent.CreateParameter("@Data",DBNull.Value),
                this.Parent.CreateParameter("@UserInfoID",SubDataSource.ToDBString(SecurityManager.UserInfoID)),
                this.Parent.CreateParameter("@SupportClose",false),
                this.Parent.CreateParameter("@CloseMode",DBNull.Value),
                this.Parent.CreateParameter("@OpenMode",DBNull.Value),
                this.Parent.CreateParameter("@HostName",SubDataSource.ToDBString(connection.HostExpanded)),
                this.Parent.CreateParameter("@Application", SubDataSource.ToDBString(ApplicationManager.Descriptor.ClientApplication.ToString())),
                this.Parent.CreateParameter("@Version", SubDataSource.ToDBString(ApplicationManager.Version)),
                this.Parent.CreateParameter("@IsEmbedded", DBNull.Value),
                this.Parent.CreateParameter("@RepositoryID", SubDataSource.ToDBGuid(info.RepositoryID)),
                this.Parent.CreateParameter("@TicketNumber", DBNull.Value),
                this.Parent.CreateParameter("@CreationDate",DateTime.UtcNow)
            };

            try
            {
                this.Parent.ExecuteNonQuery(string.Format(CreateConnectionLogSQL, Parent.SQLTablePrefix), dbDataParameters);
            }
            catch (Exception e)
            {
                if (info.HandleException)
                {
                    LogManager.LogSilentError(e);
                }
                throw;
            }
        }

        /// <summary>
        /// Writes the row for a connection being opened. Its ID is info.ResultID, which
        /// LogConnectionClosed later uses to update the same row. This writer also returns early
        /// when info.Connection is null. Errors are rethrown, and they are logged silently first
        /// when info.HandleException is set.
        /// </summary>
        protected override void InsertLog(LogConnectionOpenedInfo info)
        {
            if (OfflineManager.IsOffline)
            {
                return;
            }

            if (info == null)
            {
                return;
            }

            var connection = info.Connection;

            if (connection == null)
            {
                return;
            }

            var securityGroup = GetSecurityGroup(connection);

            // Compared with the other writers, this one supplies ResultID as the key and
            // MessageType from info. It also fills ConnectionUserName and Prompt from info,
            // SupportClose and IsEmbedded, and OpenMode as the integer value of
            // OpenConnectionMode. The end times stay DBNull for the later close update.
            var dbDataParameters = new[] {
                this.Parent.CreateParameter("@ID",info.ResultID), // DO NOT CHANGE THE ORDER OF PARAM
                this.Parent.CreateParameter("@Username",SubDataSource.ToDBString(SecurityManager.CurrentWindowsUserName)),
                this.Parent.CreateParameter("@MachineName", SubDataSource.ToDBString(Environment.MachineName)),
                this.Parent.CreateParameter("@Message",SubDataSource.ToDBString(info.Message)),
                this.Parent.CreateParameter("@MessageType",info.ConnectionLogMessage),
                this.Parent.CreateParameter("@ConnectionName",SubDataSource.ToDBString(GetConnectionName(connection))),
                this.Parent.CreateParameter("@ConnectionTypeName",SubDataSource.ToDBString(connection.ConnectionTypeName)),
                this.Parent.CreateParameter("@ConnectionID", connection.ID),
                this.Parent.CreateParameter("@StartDateTime", info.StartDateTime),
                this.Parent.CreateParameter("@EndDateTime", DBNull.Value),
                this.Parent.CreateParameter("@StartDateTimeUTC", info.StartDateTimeUtc),
                this.Parent.CreateParameter("@EndDateTimeUTC", DBNull.Value),
                this.Parent.CreateParameter("@GroupName",SubDataSource.ToDBString(GetConnectionGroup(connection))),
                this.Parent.CreateParameter("@Comment",SubDataSource.ToDBString(info.Comment)),
                this.Parent.CreateParameter("@LoggedUserName",SubDataSource.ToDBString(SecurityManager.CurrentLoggedUserName)),
                this.Parent.CreateParameter("@ConnectionUserName",SubDataSource.ToDBString(info.ConnectionUserName)),
                this.Parent.CreateParameter("@Prompt",SubDataSource.ToDBString(info.Prompt)),
                this.Parent.CreateParameter("@SecurityGroup",securityGroup),
                this.Parent.CreateParameter("@Cost", DBNull.Value),
                this.Parent.CreateParameter("@Data",DBNull.Value),
                this.Parent.CreateParameter("@UserInfoID",SubDataSource.ToDBString(SecurityManager.UserInfoID)),
                this.Parent.CreateParameter("@SupportClose",info.SupportClose),
                this.Parent.CreateParameter("@CloseMode",DBNull.Value),
                this.Parent.CreateParameter("@OpenMode",(int)info.OpenConnectionMode),
                this.Parent.CreateParameter("@HostName",SubDataSource.ToDBString(connection.HostExpanded)),
                this.Parent.CreateParameter("@Application", SubDataSource.ToDBString(ApplicationManager.Descriptor.ClientApplication.ToString())),
                this.Parent.CreateParameter("@Version", SubDataSource.ToDBString(ApplicationManager.Version)),
                this.Parent.CreateParameter("@IsEmbedded", info.IsEmbedded),
                this.Parent.CreateParameter("@RepositoryID", SubDataSource.ToDBGuid(info.RepositoryID)),
                this.Parent.CreateParameter("@TicketNumber", info.TicketNumber),
                this.Parent.CreateParameter("@CreationDate",DateTime.UtcNow)
            };

            try
            {
                this.Parent.ExecuteNonQuery(string.Format(CreateConnectionLogSQL, Parent.SQLTablePrefix), dbDataParameters);
            }
            catch (Exception e)
            {
                if (info.HandleException)
                {
                    LogManager.LogSilentError(e);
                }
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Prepares a value for a LIKE pattern by adding '%' wildcards; no escaping of '%' or '_'
        /// already in the text is done. A null or empty value becomes "%" when either flag is set,
        /// so the condition matches everything, and an empty string otherwise. A '%' already
        /// present at the relevant end is not doubled.
        /// </summary>
        protected virtual string LikeEscapeString(string value, bool startTag = true, bool endTag = true)
        {
            if (string.IsNullOrEmpty(value))
            {
                return startTag || endTag ? "%" : string.Empty;
            }

            // startTag adds the trailing '%' and endTag the leading one. With both defaults, "abc"
            // becomes "%abc%"; with only startTag, it becomes "abc%"; with both flags false, the
            // value is returned unchanged.
            if (startTag || endTag)
            {
                if (startTag)
                {
                    if (!value.EndsWith("%"))
                    {
                        value += "%";
                    }
                }
                if (endTag)
                {
                    if (!value.StartsWith("%"))
                    {
                        value = "%" + value;
                    }
                }
            }

            return value;
        }

        #endregion

        #endregion


        #region Private Methods

        /// <summary>
        /// Appends a repository condition on alias L. It uses WHERE when this is the first
        /// condition and AND otherwise. When Parent.RepositoryID maps to DBNull through ToDBGuid,
        /// it adds "L.RepositoryID IS NULL" with no parameter; otherwise it adds "L.RepositoryID=?"
        /// and pushes the id parameter.
        /// </summary>
        private string AddFragment(string query, List<IDbDataParameter> param, bool isFirstCondition = true)
        {
            var value = SubDataSource.ToDBGuid(this.Parent.RepositoryID);

            query += isFirstCondition ? " WHERE " : " AND ";

            // This decides whether a parameter is needed, so the placeholder count and the param
            // list always agree.
            query += value == DBNull.Value ? "L.RepositoryID IS NULL" : "L.RepositoryID=?";

            if (value != DBNull.Value)
            {
                param.Add(this.Parent.CreateParameter("@repoId", value));
            }

            return query;
        }

        /// <summary>
        /// Builds the SQL shared by DeleteLogs and BackupLogs. The base is "StartDateTime &lt;=
        /// filter.Date" on alias L. It then either applies no further restriction, restricts to the
        /// current repository (optionally keeping administration rows), or only includes or
        /// excludes administration rows. Administration rows are the ones whose ConnectionID is
        /// NULL. The parameters are returned through getParameters in placeholder order.
        /// </summary>
        private string GetDeleteLogCommandText(DeleteConnectionLogFilter filter, DatabaseConnectionDataSource ds, bool isBackup, out List<IDbDataParameter> getParameters)
        {
            // SQLite needs "AS L" for the alias and a bare DELETE. Other types use "DELETE L" with
            // a plain alias. A backup always uses "SELECT *".
            bool sqlite = ds.DatabaseType == DatabaseType.SQLITE;
            string query = string.Format("{0} FROM {1}ConnectionLog {2}L WHERE L.StartDateTime <= ?", isBackup ? "SELECT *" : sqlite ? "DELETE" : "DELETE L", ds.SQLTablePrefix, sqlite ? "AS " : string.Empty);

            // The cutoff date is always the first parameter because its placeholder is the first
            // in the text.
            getParameters = new List<IDbDataParameter> { ds.CreateParameter("@p1", filter.Date) };

            // Everything older than the cutoff, in every repository and including administration
            // rows, is selected; no other condition is added.
            if (filter.AllRepositories && filter.IncludeAdministrationLogs)
            {
                return query;
            }

            // When the filter is limited to one repository and the security provider supports
            // repositories, the repository fragment is added. If administration logs are included,
            // " OR L.ConnectionID IS NULL" also keeps administration rows in the set.
            if (!filter.AllRepositories && ds.Security.IsRepositorySupported)
            {
                query += " AND ({0}{1})";
                // The whole query is passed through string.Format here. After that step the only
                // braces left to replace are the {0} and {1} just appended.
                query = string.Format(query, this.Parent.UseRepositoryFragment, filter.IncludeAdministrationLogs ? " OR L.ConnectionID IS NULL" : string.Empty);
                // The default repository id and then the current repository id follow the date
                // parameter. The current id falls back to the default one when Parent.RepositoryID
                // is null or whitespace.
                getParameters.Add(ds.CreateParameter("@defaultRepoId",
                    ConnectionDefinitionManager.DefaultRepositoryID.ToString()));
                getParameters.Add(ds.CreateParameter("@repoId",
                    SubDataSource.ToDBGuid(string.IsNullOrWhiteSpace(this.Parent.RepositoryID) ? ConnectionDefinitionManager.DefaultRepositoryID.ToString() : this.Parent.RepositoryID)));
                return query;
            }

            // Reached when all repositories are requested without administration logs, or when
            // repositories are unsupported. "1=1" keeps every row older than the cutoff; otherwise
            // only rows with a ConnectionID are affected.
            return string.Concat(query, " AND ", filter.IncludeAdministrationLogs ? "1=1" : "L.ConnectionID IS NOT NULL");
        }

        /// <summary>
        /// Deletes the ConnectionHistory rows whose ChangeDate equals changeDate exactly, then runs
        /// the per-database OldValue reset, all in one transaction. A null date or offline mode
        /// does nothing. Any failure rolls the transaction back and is only debug-logged.
        /// </summary>
        private void DeleteHistoryEntryFragment(DateTime? changeDate = new DateTime?())
        {
            if (OfflineManager.IsOffline)
            {
                return;
            }

            // The parameter defaults to null, which would make the equality test meaningless, so
            // it exits before opening a connection.
            if (changeDate == null)
            {
                return;
            }

            // The connection is created and opened here and disposed in the finally block, even
            // when opening or the transaction fails.
            IDbConnection connection = this.Parent.CreateDbConnection();
            try
            {
                this.Parent.OpenConnection(connection);

                // The delete and the reset share this transaction, so either both take effect or
                // neither does.
                IDbTransaction transaction = connection.BeginTransaction();
                try
                {
                    // Exact equality on ChangeDate: only rows stamped with that precise instant
                    // are removed.
                    this.Parent.ExecuteNonQuery(string.Format("DELETE FROM {0}ConnectionHistory WHERE ChangeDate=?", this.Parent.SQLTablePrefix), transaction, new[] { this.Parent.CreateParameter("@p2", (object)changeDate) });

                    // Only SQL Server and MySQL get the follow-up statement; for any other
                    // database type only the delete runs.
                    switch (this.Parent.DatabaseType)
                    {
                        case DatabaseType.SQLSERVER:
                            {
                                // In each connection's highest-ID row whose FieldName equals
                                // ConnectionHistory.Data, OldValue is set to the literal '0x'. The
                                // leading keyword {2} comes from Parent.DeleteKeyWord, and
                                // ConnectionHistory.Data is written into the SQL text inside
                                // quotes.
                                this.Parent.ExecuteNonQuery(string.Format("{2} {0}ConnectionHistory SET {0}ConnectionHistory.OldValue = '0x' WHERE {0}ConnectionHistory.FieldName='{1}' AND {0}ConnectionHistory.ID IN (SELECT MAX(ID) AS ID FROM {0}ConnectionHistory WHERE FieldName = '{1}' GROUP BY {0}ConnectionHistory.ConnectionID)", this.Parent.SQLTablePrefix, ConnectionHistory.Data, this.Parent.DeleteKeyWord), transaction);
                                break;
                            }
                        case DatabaseType.MYSQL:
                            {
                                // MySQL version of the same reset. A join against a per-connection
                                // MAX(ID) subquery finds each connection's latest Data row, and
                                // OldValue is set to '0x' there.
                                this.Parent.ExecuteNonQuery(string.Format("UPDATE {0}ConnectionHistory a INNER JOIN (SELECT MAX(ID) AS ID, ConnectionID FROM {0}ConnectionHistory WHERE FieldName = '{1}' GROUP BY ConnectionID) b ON a.ConnectionID = b.ConnectionID SET a.OldValue = '0x' WHERE a.FieldName='{1}' AND a.ID = b.ID", this.Parent.SQLTablePrefix, ConnectionHistory.Data), transaction);
                                break;
                            }
                    }

                    // Commit happens only after every statement succeeded; any exception jumps to
                    // the rollback below.
                    transaction.Commit();
                }
                catch (Exception exception)
                {
                    // The exception is not rethrown, so callers of the public DeleteHistory
                    // overloads get no signal that nothing was deleted.
                    this.Parent.Rollback(transaction);
                    LogManager.LogDebug(exception);
                }
            }
            finally
            {
                connection?.Dispose();
            }
        }

        /// <summary>
        /// Deletes ConnectionHistory rows matching any combination of connection id, history id and
        /// upper date bound, then runs the same per-database OldValue reset as
        /// DeleteHistoryEntryFragment, all in one transaction. With no argument set, the WHERE
        /// clause is omitted and every row is deleted.
        /// </summary>
        private void DeleteHistory(Guid? connectionID = new Guid?(), int? historyID = new int?(), DateTime? date = null)
        {
            if (OfflineManager.IsOffline)
            {
                return;
            }

            var dbDataParameters = new List<IDbDataParameter>();
            string cmd = "DELETE FROM {0}ConnectionHistory";
            // The clause text starts as " WHERE " and switches to " AND " after the first
            // condition. For example, connectionID plus historyID gives "... WHERE ConnectionID=?
            // AND ID=?".
            string clause = " WHERE ";

            IDbConnection connection = this.Parent.CreateDbConnection();
            try
            {
                this.Parent.OpenConnection(connection);

                IDbTransaction transaction = connection.BeginTransaction();
                try
                {
                    // The flag is kept because the wording of the date condition below depends on
                    // whether a connection id was given.
                    bool valueHasValue = connectionID.HasValue;
                    if (valueHasValue)
                    {
                        cmd = cmd + clause;
                        cmd += "ConnectionID=?";
                        clause = " AND ";
                        dbDataParameters.Add(this.Parent.CreateParameter("@p2", connectionID.Value));
                    }
                    if (historyID.HasValue)
                    {
                        cmd = cmd + clause;
                        cmd += "ID=?";
                        clause = " AND ";
                        dbDataParameters.Add(this.Parent.CreateParameter("@p3", historyID.Value));
                    }
                    // The date bound is inclusive (<=). Its parameter is appended last, matching
                    // its position as the final placeholder.
                    if (date.HasValue)
                    {
                        cmd = cmd + clause;
                        cmd += (!valueHasValue ? "ChangeDate<=?" : "ctLog.ChangeDate<=?");
                        dbDataParameters.Add(this.Parent.CreateParameter("@p4", date.Value));
                    }

                    // The {0} in the assembled text receives the table prefix only now, after all
                    // conditions are in place.
                    this.Parent.ExecuteNonQuery(string.Format(cmd, this.Parent.SQLTablePrefix), transaction, dbDataParameters.ToArray());

                    // This reset repeats DeleteHistoryEntryFragment's; a change to one should be
                    // mirrored in the other.
                    switch (this.Parent.DatabaseType)
                    {
                        case DatabaseType.SQLSERVER:
                            {
                                this.Parent.ExecuteNonQuery(string.Format("{2} {0}ConnectionHistory SET {0}ConnectionHistory.OldValue = '0x' WHERE {0}ConnectionHistory.FieldName='{1}' AND {0}ConnectionHistory.ID IN (SELECT MAX(ID) AS ID FROM {0}ConnectionHistory WHERE FieldName = '{1}' GROUP BY {0}ConnectionHistory.ConnectionID)", this.Parent.SQLTablePrefix, ConnectionHistory.Data, this.Parent.DeleteKeyWord), transaction);
                                break;
                            }
                        case DatabaseType.MYSQL:
                            {
                                this.Parent.ExecuteNonQuery(string.Format("UPDATE {0}ConnectionHistory a INNER JOIN (SELECT MAX(ID) AS ID, ConnectionID FROM {0}ConnectionHistory WHERE FieldName = '{1}' GROUP BY ConnectionID) b ON a.ConnectionID = b.ConnectionID SET a.OldValue = '0x' WHERE a.FieldName='{1}' AND a.ID = b.ID", this.Parent.SQLTablePrefix, ConnectionHistory.Data), transaction);
                                break;
                            }
                    }

                    // Commits the delete and the reset together.
                    transaction.Commit();
                }
                catch (Exception exception)
                {
                    // The rollback and debug log end the method quietly; callers see no exception.
                    this.Parent.Rollback(transaction);
                    LogManager.LogDebug(exception);
                }
            }
            finally
            {
                connection?.Dispose();
            }
        }

        /// <summary>
        /// Returns the distinct values of one ConnectionLog column for the current repository. The
        /// column name is formatted into the SQL text, and its only callers pass the fixed names
        /// GroupName, MachineName and Username.
        /// </summary>
        private string[] GetDistinctColumnValue(string name)
        {
            string query = string.Format("SELECT DISTINCT L.{1} FROM {0}ConnectionLog L", this.Parent.SQLTablePrefix, name);

            var dbDataParameters = new List<IDbDataParameter>();

            // isFirstCondition is true because the base query has no WHERE yet. AddFragment may
            // push the repository id parameter into the list.
            query = this.AddFragment(query, dbDataParameters, true);

            return this.Parent.GetDataStrings(query, dbDataParameters.ToArray());
        }

        #endregion
    }
}
