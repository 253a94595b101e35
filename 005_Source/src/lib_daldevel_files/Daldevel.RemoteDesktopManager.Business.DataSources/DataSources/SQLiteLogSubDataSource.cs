/*
 * Stores and queries connection audit logs and saved-entry history in an SQLite database that
 * belongs to the parent data source, which is reached through the DataSource property. Reads build
 * positional "?" parameter lists, run a SELECT, and hand the rows to LogConverterHelper or
 * ToLogMessageEntities for conversion. Writes either insert a full ConnectionLog row or update an
 * existing row by ID. The row that InsertLog writes for an opened connection carries
 * info.ResultID, and LogConnectionClosed later finds that row by the same ID. History deletion
 * runs inside its own connection and transaction. Most members return or give empty results while
 * OfflineManager reports offline.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// SQLite variant of the database log sub-source. Its members are only usable when Parent is a
    /// SQLiteConnectionDataSource, because every query goes through DataSource.
    /// </summary>
    public class SQLiteLogSubDataSource : DatabaseLogSubDataSource
    {
        /// <summary>
        /// Column list shared by every InsertLog overload: 29 columns from ID to IsEmbedded. The
        /// placeholders are unnamed and bound by position, so each parameter array below must list
        /// its 29 values in exactly this column order. The names given to CreateParameter do not
        /// choose the column, and adding or reordering a column means changing all six parameter
        /// arrays to match.
        /// </summary>
        private const string InsertConnectionLogSql = "INSERT INTO ConnectionLog (\r\n            [ID]\r\n           ,[Username]\r\n           ,[MachineName]\r\n           ,[Message]\r\n           ,[MessageType]\r\n           ,[ConnectionName]\r\n           ,[ConnectionTypeName]\r\n           ,[ConnectionID]\r\n           ,[ConnectionUserName]\r\n           ,[StartDateTime]\r\n           ,[EndDateTime]\r\n           ,[StartDateTimeUTC]\r\n           ,[EndDateTimeUTC]\r\n           ,[GroupName]\r\n           ,[Comment]\r\n           ,[LoggedUserName]\r\n           ,[Prompt]\r\n           ,[TicketNumber]\r\n           ,[SecurityGroup]\r\n           ,[Cost]\r\n           ,[Data]\r\n           ,[UserInfoID]\r\n           ,[SupportClose]\r\n           ,[CloseMode]\r\n           ,[OpenMode]\r\n           ,[HostName]\r\n           ,[Application]\r\n           ,[Version]\r\n           ,[IsEmbedded]\r\n)\r\n VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)";
        /// <summary>
        /// The general log feature is available only when RegistrationManager reports the
        /// enterprise edition.
        /// </summary>
        public override bool IsSupported
        {
            get
            {
                return RegistrationManager.IsEnterpriseEdition;
            }
        }
        /// <summary>
        /// Deleting version history is gated on the same edition check as IsSupported.
        /// </summary>
        public override bool IsVersionHistoryDeleteSupported
        {
            get
            {
                return RegistrationManager.IsEnterpriseEdition;
            }
        }
        /// <summary>
        /// Reading version history follows the same edition check, so all three capability flags
        /// always agree.
        /// </summary>
        public override bool IsVersionHistorySupported
        {
            get
            {
                return RegistrationManager.IsEnterpriseEdition;
            }
        }
        /// <summary>
        /// The as-cast yields null when Parent is some other data source type, and every member
        /// below would then fail on its first DataSource access. Parent must therefore be an
        /// SQLiteConnectionDataSource.
        /// </summary>
        protected SQLiteConnectionDataSource DataSource
        {
            get
            {
                return this.Parent as SQLiteConnectionDataSource;
            }
        }
        /// <summary>
        /// Always passes a concrete date, so the null-date early return in DeleteEntryHistoryBefore
        /// is never reached from here.
        /// </summary>
        public override void DeleteEntryHistory(DateTime date)
        {
            this.DeleteEntryHistoryBefore(new DateTime?(date));
        }
        /// <summary>
        /// Passing no connection, no history ID and no date selects the catch-all branch of
        /// DeleteHistoryEntries. That branch clears Data on every history row and deletes rows
        /// modified before the current time.
        /// </summary>
        public override void DeleteHistory()
        {
            this.DeleteHistoryEntries(default, null, null);
        }
        /// <summary>
        /// Deletes only the history rows of one connection, with no date bound.
        /// </summary>
        public override void DeleteHistory(Guid connectionID)
        {
            this.DeleteHistoryEntries(new Guid?(connectionID), null, null);
        }
        /// <summary>
        /// Date-only deletion: history rows modified before date are removed, and their Data is
        /// nulled first.
        /// </summary>
        public override void DeleteHistory(DateTime date)
        {
            this.DeleteHistoryEntries(default, null, new DateTime?(date));
        }
        /// <summary>
        /// Targets one history row: the WHERE clause becomes "[ConnectionID] = ? AND [ID] = ?".
        /// </summary>
        public override void DeleteHistory(Guid connectionID, int historyID)
        {
            this.DeleteHistoryEntries(new Guid?(connectionID), new int?(historyID), null);
        }

        /// <summary>
        /// Returns distinct non-null group names in sorted order. This method has no offline check
        /// and no try block, so database errors reach the caller.
        /// </summary>
        public override string[] GetGroupNames()
        {
            return DataSource.GetDataStrings("SELECT DISTINCT GroupName FROM ConnectionLog WHERE GroupName IS NOT NULL ORDER BY GroupName");
        }
        /// <summary>
        /// Lists the stored versions of one connection, oldest first by DateModified. Rows whose
        /// Data is null are left out, so entries that GetHistoryDeleted reports do not appear here.
        /// </summary>
        public override ConnectionHistoryEntity[] GetHistory(Guid connectionID)
        {
            if (OfflineManager.IsOffline)
            {
                // Offline callers get an empty array rather than null, so they can enumerate the
                // result without a null check.
                return new ConnectionHistoryEntity[0];
            }
            var parameters = new List<IDbDataParameter>();
            parameters.Add(DataSource.CreateParameter("ConnectionID_", connectionID));
            try
            {
                return LogConverterHelper.ToConnectionHistoryEntities(DataSource.GetData("SELECT [ID], [DateModified], [HostName], [UserName], [DatabaseID], [Comment] FROM ConnectionLogHistory WHERE [ConnectionID] = ? AND ([Data] IS NOT NULL) ORDER BY [DateModified]", parameters.ToArray()));
            }
            catch (Exception ex)
            {
                LogManager.LogError(ex);
                return new ConnectionHistoryEntity[0];
            }
        }
        /// <summary>
        /// Fetches the Data of one history row and returns it decrypted. The result is null when
        /// offline, when no matching row exists, when Data is empty, or when the query or
        /// decryption throws.
        /// </summary>
        public override string GetHistoryData(Guid connectionID, int historyID)
        {
            if (OfflineManager.IsOffline)
            {
                return null;
            }
            var parameters = new List<IDbDataParameter>();
            parameters.Add(DataSource.CreateParameter("ConnectionID_", connectionID));
            parameters.Add(DataSource.CreateParameter("ID_", historyID));

            try
            {
                // Both conditions must match, so a historyID that belongs to another connection
                // yields no value and the method returns null.
                string text = this.DataSource.ExecuteScalar<string>("SELECT [Data] FROM ConnectionLogHistory WHERE [ConnectionID] = ? AND ID = ? AND ([Data] IS NOT NULL)", parameters.ToArray());
                // An empty value is treated like a missing one, so Decrypt never receives an empty
                // string.
                if (string.IsNullOrEmpty(text))
                {
                    return null;
                }
                // Decryption is given the parent data source and the connection ID along with the
                // stored text; how they are used is up to the active security provider.
                return SecurityProviderManager.Provider.Decrypt(Parent, connectionID, text);
            }
            catch (Exception e)
            {
                LogManager.LogSilentError(e);
                return null;
            }
            
        }
        /// <summary>
        /// Lists history rows whose Data is null and whose DatabaseID equals the literal below;
        /// these are the rows GetHistory skips.
        /// </summary>
        public override ConnectionHistoryEntity[] GetHistoryDeleted()
        {
            if (OfflineManager.IsOffline)
            {
                return new ConnectionHistoryEntity[0];
            }
            var parameters = new List<IDbDataParameter>();
            parameters.Add(DataSource.CreateParameter("DatabaseID_", "00000000-0000-0000-0000-000000000000"));
            try
            {
                // The constant "1 as [DeleteHistory]" adds a column to every returned row, giving
                // the converter a deleted flag that the table row itself does not supply here.
                return LogConverterHelper.ToConnectionHistoryEntities(DataSource.GetData("SELECT [ID], [DateModified], [HostName], [UserName], [DatabaseID], [Comment], 1 as [DeleteHistory] FROM ConnectionLogHistory WHERE [DatabaseID] = ? AND [Data] is null", parameters.ToArray()));
            }
            catch (Exception ex)
            {
                LogManager.LogError(ex);
                return new ConnectionHistoryEntity[0];
            }
        }
        /// <summary>
        /// Builds a WHERE clause from whichever LogFilter fields are set and returns matching
        /// ConnectionLog rows, newest StartDateTime first. Each predicate and its parameter are
        /// appended together, so the "?" markers and the parameter list stay in the same order. For
        /// example, a filter with only ConnectionID and UserName set gives two predicates and two
        /// parameters in that order.
        /// </summary>
        public override ConnectionLogEntity[] GetLog(LogFilter filter)
        {
            if (OfflineManager.IsOffline)
            {
                return new ConnectionLogEntity[0];
            }
            var predicates = new List<string>();
            var parameters = new List<IDbDataParameter>();

            Guid? connectionID;
            connectionID = filter.ConnectionID;
            if (connectionID.HasValue)
            {
                // Matches the connection ID exactly.
                predicates.Add("ConnectionID = ?");
                parameters.Add(DataSource.CreateParameter("ConnectionID_", connectionID.Value));
            }

            DateTime? filterStartDate;
            filterStartDate = filter.StartDate;
            if (filterStartDate.HasValue)
            {
                // Both the local start and end bounds compare against StartDateTime, so EndDate
                // limits when a session began, not when it ended.
                predicates.Add("StartDateTime >= ?");
                parameters.Add(DataSource.CreateParameter("StartDate_", filterStartDate.Value));
            }
            DateTime? filterEndDate;
            filterEndDate = filter.EndDate;
            if (filterEndDate.HasValue)
            {
                predicates.Add("StartDateTime <= ?");
                parameters.Add(DataSource.CreateParameter("EndDate_", filterEndDate.Value));
            }
            DateTime? filterStartDateUTC;
            filterStartDateUTC = filter.StartDateUTC;
            if (filterStartDateUTC.HasValue)
            {
                // The UTC bounds also apply to StartDateTimeUTC, mirroring the local-time pair
                // above, and both pairs may be combined in one query.
                predicates.Add("StartDateTimeUTC >= ?");
                parameters.Add(DataSource.CreateParameter("StartDateUTC_", filterStartDateUTC.Value));
            }
            DateTime? filterEndDateUTC;
            filterEndDateUTC = filter.EndDateUTC;
            if (filterEndDateUTC.HasValue)
            {
                predicates.Add("StartDateTimeUTC <= ?");
                parameters.Add(DataSource.CreateParameter("EndDateUTC_", filterEndDateUTC.Value));
            }
            // UserName, MachineName, ConnectionName and LoggedUserName are bound exactly as given.
            // Any wildcard must come from the caller, and a value without '%' or '_' works as an
            // exact LIKE match.
            if (!string.IsNullOrEmpty(filter.UserName))
            {
                predicates.Add("Username LIKE ? ESCAPE '!'");
                parameters.Add(DataSource.CreateParameter("UserName_", filter.UserName));
            }
            if (!string.IsNullOrEmpty(filter.MachineName))
            {
                predicates.Add("MachineName LIKE ? ESCAPE '!'");
                parameters.Add(DataSource.CreateParameter("MachineName_", filter.MachineName));
            }
            if (!string.IsNullOrEmpty(filter.ConnectionName))
            {
                predicates.Add("ConnectionName LIKE ? ESCAPE '!'");
                parameters.Add(DataSource.CreateParameter("ConnectionName_", filter.ConnectionName));
            }
            if (!string.IsNullOrEmpty(filter.LoggedUserName))
            {
                predicates.Add("LoggedUserName LIKE ? ESCAPE '!'");
                parameters.Add(DataSource.CreateParameter("LoggedUserName_", filter.LoggedUserName));
            }
            // GroupName, Message, Comment, Prompt and ClosePrompt go through LikeEscapeString with
            // both flags true before binding. The ESCAPE '!' clause makes '!' the escape character
            // in the resulting pattern.
            if (!string.IsNullOrEmpty(filter.GroupName))
            {
                predicates.Add("GroupName LIKE ? ESCAPE '!'");
                parameters.Add(DataSource.CreateParameter("GroupName_", LikeEscapeString(filter.GroupName, true, true)));
            }
            if (!string.IsNullOrEmpty(filter.Message))
            {
                predicates.Add("Message LIKE ? ESCAPE '!'");
                parameters.Add(DataSource.CreateParameter("Message_", LikeEscapeString(filter.Message, true, true)));
            }
            if (!string.IsNullOrEmpty(filter.Comment))
            {
                predicates.Add("Comment LIKE ? ESCAPE '!'");
                parameters.Add(DataSource.CreateParameter("Comment_", LikeEscapeString(filter.Comment, true, true)));
            }
            if (!string.IsNullOrEmpty(filter.Prompt))
            {
                predicates.Add("Prompt LIKE ? ESCAPE '!'");
                parameters.Add(DataSource.CreateParameter("Prompt_", LikeEscapeString(filter.Prompt, true, true)));
            }
            if (!string.IsNullOrEmpty(filter.ClosePrompt))
            {
                predicates.Add("ClosePrompt LIKE ? ESCAPE '!'");
                parameters.Add(DataSource.CreateParameter("ClosePrompt_", LikeEscapeString(filter.ClosePrompt, true, true)));
            }
            try
            {
                // A filter with no fields set returns an empty result instead of the whole table.
                // This check runs before any query is sent.
                if (predicates.Count == 0)
                {
                    return new ConnectionLogEntity[0];
                }
                // The predicate list is combined by DatabaseConnectionDataSource.BuildPredicates
                // into the WHERE text. Only fixed predicate strings are inserted into the SQL; all
                // filter values travel as parameters.
                return LogConverterHelper.ToConnectionLogEntities(DataSource.GetData($"SELECT * FROM ConnectionLog WHERE {DatabaseConnectionDataSource.BuildPredicates(predicates)} ORDER BY StartDateTime DESC", parameters.ToArray()));
            }
            catch (Exception ex)
            {
                // Query failures are logged, and the caller receives an empty array.
                LogManager.LogError(ex);
                return new ConnectionLogEntity[0];
            }
        }
        /// <summary>
        /// Returns distinct non-null machine names, sorted. As with GetGroupNames, errors are not
        /// caught.
        /// </summary>
        public override string[] GetMachineNames()
        {
            return DataSource.GetDataStrings("SELECT DISTINCT MachineName FROM ConnectionLog WHERE MachineName IS NOT NULL ORDER BY MachineName");
        }
        /// <summary>
        /// Finds this connection's ConnectionOpened rows that started within the lookback window.
        /// Only the listed columns are returned, so other fields of each entity stay unset by the
        /// query.
        /// </summary>
        public override ConnectionLogEntity[] GetOpenedConnectionInfo(Guid connectionID)
        {
            if (OfflineManager.IsOffline)
            {
                return new ConnectionLogEntity[0];
            }
            IDbDataParameter[] parameters = new IDbDataParameter[]
            {
                DataSource.CreateParameter("MessageType_", (int)ConnectionLogMessage.ConnectionOpened),
                DataSource.CreateParameter("ConnectionID_", connectionID),
                DataSource.CreateParameter("StartDate_", DateUtils.GetStartOfDay(DateTime.Now.AddDays(-1)))
            };
            try
            {
                // The subquery excludes any ID that also appears on a ConnectionLog row with
                // MessageType 16 and a non-null StartDateTimeUTC. The parameters bind in order:
                // message type, connection ID, then start date.
                return LogConverterHelper.ToConnectionLogEntities(DataSource.GetData("SELECT ID, ConnectionID, ConnectionName, EndDateTime, MachineName, Username, StartDateTime FROM ConnectionLog WHERE MessageType = ? AND ConnectionID = ? AND StartDateTime >= ? AND ID NOT IN (SELECT ID FROM ConnectionLog WHERE MessageType = 16 AND StartDateTimeUTC IS NOT NULL) ORDER BY StartDateTime DESC", parameters));
            }
            catch (Exception ex)
            {
                LogManager.LogError(ex);
                return new ConnectionLogEntity[0];
            }
        }
        /// <summary>
        /// Same as GetOpenedConnectionInfo but for all connections and returning every column.
        /// </summary>
        public override ConnectionLogEntity[] GetOpenedConnections()
        {
            if (OfflineManager.IsOffline)
            {
                return new ConnectionLogEntity[0];
            }
            IDbDataParameter[] parameters = new IDbDataParameter[]
            {
                DataSource.CreateParameter("MessageType_", (int)ConnectionLogMessage.ConnectionOpened),
                DataSource.CreateParameter("StartDate_", DateUtils.GetStartOfDay(DateTime.Now.AddDays(-1)))
            };
            try
            {
                return LogConverterHelper.ToConnectionLogEntities(DataSource.GetData("SELECT * FROM ConnectionLog WHERE MessageType = ? AND StartDateTime >= ? AND ID NOT IN (SELECT ID FROM ConnectionLog WHERE MessageType = 16 AND StartDateTimeUTC IS NOT NULL) ORDER BY StartDateTime DESC", parameters));
            }
            catch (Exception ex)
            {
                LogManager.LogError(ex);
                // On failure this method returns null, while the other readers return an empty
                // array, so callers must check for null here.
                return null;
            }
        }
        /// <summary>
        /// Queries the ServerLog table with optional category, message type, user name, message
        /// text and date filters. Each set field adds one parenthesised predicate, and the
        /// predicates are joined with AND. This method has no offline check and no try block, so
        /// database errors propagate.
        /// </summary>
        public override LogMessageEntity[] GetServerLogs(LogServerFilter filter)
        {
            IDbDataParameter iterator;
            IDbDataParameter category;
            IDbDataParameter dateParameter;
            // A null filter returns an empty array without touching the database.
            if (filter == null)
            {
                return new LogMessageEntity[0];
            }
            List<string> predicates = new List<string>();
            var parameters = new List<IDbDataParameter>();
            if ((filter.Category != null))
            {
                predicates.Add("Category = ?");
                // This overload of CreateParameter takes a SqlDbType and sets Value separately,
                // unlike the value overload used elsewhere in this class.
                category = DataSource.CreateParameter("category_", SqlDbType.Int);
                category.Value = filter.Category.Value;
                parameters.Add(category);
            }
            if (filter.MessageType != null)
            {
                predicates.Add("MessageType = ?");
                iterator = DataSource.CreateParameter("MessageType_", SqlDbType.Int);
                iterator.Value = filter.MessageType.Value;
                parameters.Add(iterator);
            }
            string str1;
            if (!string.IsNullOrEmpty(filter.UserName))
            {
                predicates.Add("UserName LIKE ? ESCAPE '!'");
                str1 = filter.UserName;
                // Without a '%' the value is wrapped to match anywhere: "admin" becomes "%admin%".
                // A value that already contains '%' anywhere, such as "ad%", is used unchanged, so
                // the caller controls the pattern.
                if (!str1.Contains("%"))
                {
                    if (!str1.StartsWith("%"))
                    {
                        str1 = "%" + str1;
                    }
                    if (!str1.EndsWith("%"))
                    {
                        str1 = str1 + "%";
                    }
                }
                iterator = DataSource.CreateParameter("UserName_", SqlDbType.NVarChar);
                iterator.Value = str1;
                parameters.Add(iterator);
            }
            if (!string.IsNullOrEmpty(filter.Text))
            {
                // The message text gets the same '%' wrapping rule as the user name.
                predicates.Add("Message LIKE  ? ESCAPE '!'");
                string str2 = filter.Text;
                if (!str2.Contains("%"))
                {
                    if (!str2.StartsWith("%"))
                    {
                        str2 = "%" + str2;
                    }
                    if (!str2.EndsWith("%"))
                    {
                        str2 = str2 + "%";
                    }
                }
                iterator = DataSource.CreateParameter("Message_", SqlDbType.NVarChar);
                iterator.Value = str2;
                parameters.Add(iterator);
            }
            // When both dates are given, the range is inclusive of the whole ToDate day. ToDate
            // plus one day minus one millisecond turns a midnight ToDate into 23:59:59.999 of that
            // same day.
            if (filter.FromDate != null && filter.ToDate != null)
            {
                predicates.Add("StartDateTime BETWEEN ? AND ?");
                dateParameter = DataSource.CreateParameter("DateStart_", SqlDbType.DateTime);
                dateParameter.Value = filter.FromDate.Value;
                parameters.Add(dateParameter);
                dateParameter = DataSource.CreateParameter("DateEnd_", SqlDbType.DateTime);
                dateParameter.Value = filter.ToDate.Value.AddDays(1).AddMilliseconds(-1);
                parameters.Add(dateParameter);
            }
            else if (filter.FromDate != null)
            {
                predicates.Add("StartDateTime >= ?");
                dateParameter = DataSource.CreateParameter("DateStart_", SqlDbType.DateTime);
                dateParameter.Value = filter.FromDate.Value;
                parameters.Add(dateParameter);
            }
            else if (filter.ToDate != null)
            {
                predicates.Add("StartDateTime <= ?");
                dateParameter = DataSource.CreateParameter("DateEnd_", SqlDbType.DateTime);
                dateParameter.Value = filter.ToDate.Value.AddDays(1).AddMilliseconds(-1);
                parameters.Add(dateParameter);
            }
            string sql = "SELECT * FROM ServerLog";
            if (predicates.Count > 0)
            {
                // Each predicate is wrapped in parentheses before joining. With category and text
                // set the SQL ends "WHERE (Category = ?) AND (Message LIKE  ? ESCAPE '!')", and
                // the parameters follow in that same order.
                sql = sql + "\nWHERE " + string.Join(" AND ", predicates.Select(x => "(" + x + ")"));
            }
            return ToLogMessageEntities(DataSource.GetData(sql, parameters.ToArray()));
        }
        /// <summary>
        /// Returns distinct non-null Windows user names recorded in ConnectionLog, sorted. Errors
        /// are not caught.
        /// </summary>
        public override string[] GetUserNames()
        {
            return DataSource.GetDataStrings("SELECT DISTINCT Username FROM ConnectionLog WHERE [Username] IS NOT NULL ORDER BY [Username]");
        }
        /// <summary>
        /// Completes the ConnectionLog row written by the LogConnectionOpenedInfo insert, which is
        /// found by ResultID. It sets end times, close mode, close prompt and active time. Offline
        /// or null input does nothing.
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
            object startDateTime = DBNull.Value;
            object userName = DBNull.Value;
            // When CloseMode is the enum default, both values stay DBNull, so the COALESCE calls
            // below leave StartDateTime and Username as stored. Otherwise StartDateTime is filled
            // only if the row lacks one, and Username is replaced by the current Windows user.
            if (info.CloseMode != default(LogConnectionClosedMode))
            {
                startDateTime = info.StartDateTime;
                userName = SecurityManager.CurrentWindowsUserName;
            }
            IDbDataParameter[] parameters = new IDbDataParameter[]
            {
                DataSource.CreateParameter("EndDateTime_", ((LogAuditInfo)info).EndDateTime),
                DataSource.CreateParameter("EndDateTimeUTC_", ((LogAuditInfo)info).EndDateTimeUtc),
                DataSource.CreateParameter("StartDateTime_", startDateTime),
                DataSource.CreateParameter("Username_", userName),
                DataSource.CreateParameter("CloseMode_", info.CloseMode),
                DataSource.CreateParameter("ClosePrompt_", info.ClosePrompt),
                DataSource.CreateParameter("ActiveTime_", info.ActiveTime),
                DataSource.CreateParameter("ID_", new Guid(info.ResultID))
            };
            try
            {
                // If no row has this ID, the UPDATE changes nothing and no error is raised.
                DataSource.ExecuteNonQuery("UPDATE ConnectionLog SET EndDateTime = ?, EndDateTimeUTC = ?, StartDateTime = COALESCE(StartDateTime, ?), Username = COALESCE(?, Username), CloseMode = ?, ClosePrompt = ?, ActiveTime = ? WHERE ID = ?", parameters);
            }
            catch (Exception ex)
            {
                // HandleException only decides whether the error is also logged silently. The
                // exception is always rethrown, so callers see every write failure.
                if (info.HandleException)
                {
                    LogManager.LogSilentError(ex);
                }
                throw;
            }
        }
        /// <summary>
        /// Updates the status, comment and close prompt of an existing log row by ID. Offline or
        /// null input is ignored, and failures are logged silently and swallowed rather than
        /// rethrown.
        /// </summary>
        public override void UpdateLog(ConnectionLogEntity connectionLog)
        {
            if (OfflineManager.IsOffline || connectionLog == null)
            {
                return;
            }
            IDbDataParameter[] parameters = new IDbDataParameter[]
            {
                DataSource.CreateParameter("Status_", connectionLog.Status),
                DataSource.CreateParameter("Comment_", connectionLog.Comment),
                DataSource.CreateParameter("ClosePrompt_", connectionLog.ClosePrompt),
                DataSource.CreateParameter("ID_", connectionLog.ID)
            };
            try
            {
                DataSource.ExecuteNonQuery("UPDATE ConnectionLog SET Status = ?, Comment = ?, ClosePrompt = ? WHERE ID = ?", parameters);
                return;
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                return;
            }
        }
        /// <summary>
        /// Generic insert for connection events. The message type comes from the caller, each row
        /// gets a new random ID, and Prompt, TicketNumber, Cost, Data, CloseMode, OpenMode and
        /// IsEmbedded are stored as null. Nothing is written when offline, when info is null, or
        /// when info has no connection.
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
            if (connection == null)
            {
                return;
            }
            // The security group is resolved once from the connection and bound as given, without
            // the ToDBString conversion used for the text columns.
            object securityGroup = GetSecurityGroup(connection);
            IDbDataParameter[] parameters = new IDbDataParameter[]
            {
                DataSource.CreateParameter("ID_", Guid.NewGuid()),
                DataSource.CreateParameter("Username_", ToDBString(SecurityManager.CurrentWindowsUserName)),
                DataSource.CreateParameter("MachineName_", ToDBString(EnvironmentUtils.MachineName)),
                DataSource.CreateParameter("Message_", ToDBString(((LogAuditInfo)info).Message)),
                DataSource.CreateParameter("MessageType_", connectionLogMessage),
                DataSource.CreateParameter("ConnectionName_", ToDBString(GetConnectionName(connection))),
                DataSource.CreateParameter("ConnectionTypeName_", ToDBString(connection.ConnectionTypeName)),
                DataSource.CreateParameter("ConnectionID_", connection.ID),
                DataSource.CreateParameter("ConnectionUserName_", ToDBString(ConnectionTypeManager.GetHostUserName(info.Connection, false))),
                DataSource.CreateParameter("StartDateTime_", ((LogAuditInfo)info).StartDateTime),
                DataSource.CreateParameter("EndDateTime_", ((LogAuditInfo)info).EndDateTime),
                DataSource.CreateParameter("StartDateTimeUTC_", ((LogAuditInfo)info).StartDateTimeUtc),
                DataSource.CreateParameter("EndDateTimeUTC_", ((LogAuditInfo)info).EndDateTimeUtc),
                DataSource.CreateParameter("GroupName_", ToDBString(GetConnectionGroup(connection))),
                DataSource.CreateParameter("Comment_", ToDBString(((LogAuditInfo)info).Comment)),
                DataSource.CreateParameter("LoggedUserName_", ToDBString(SecurityManager.CurrentLoggedUserName)),
                DataSource.CreateParameter("Prompt_", DBNull.Value),
                DataSource.CreateParameter("TicketNumber_", DBNull.Value),
                DataSource.CreateParameter("SecurityGroup_", securityGroup),
                DataSource.CreateParameter("Cost_", DBNull.Value),
                DataSource.CreateParameter("Data_", DBNull.Value),
                DataSource.CreateParameter("UserInfoID_", ToDBString(SecurityManager.UserInfoID)),
                DataSource.CreateParameter("SupportClose_", false),
                DataSource.CreateParameter("CloseMode_", DBNull.Value),
                DataSource.CreateParameter("OpenMode_", DBNull.Value),
                DataSource.CreateParameter("HostName_", connection.HostExpanded),
                DataSource.CreateParameter("Application_", ApplicationManager.ApplicationName),
                DataSource.CreateParameter("Version_", ApplicationManager.Version),
                DataSource.CreateParameter("IsEmbedded_", DBNull.Value)
            };
            try
            {
                // Failures are logged only when HandleException is set, and then always rethrown
                // to the caller.
                DataSource.ExecuteNonQuery(InsertConnectionLogSql, parameters);
            }
            catch (Exception ex)
            {
                if (info.HandleException)
                {
                    LogManager.LogSilentError(ex);
                }
                throw;
            }
        }
        /// <summary>
        /// Writes a VPNClosed row. This is the same layout as the generic insert, but with a fixed
        /// message type and both end times taken from info.
        /// </summary>
        protected override void InsertLog(LogVPNClosedInfo info)
        {
            if (OfflineManager.IsOffline || info == null)
            {
                return;
            }
            var connection = info.Connection;
            if (connection == null)
            {
                return;
            }
            object securityGroup = GetSecurityGroup(connection);
            IDbDataParameter[] parameters = new IDbDataParameter[]
            {
                DataSource.CreateParameter("ID_", Guid.NewGuid()),
                DataSource.CreateParameter("Username_", ToDBString(SecurityManager.CurrentWindowsUserName)),
                DataSource.CreateParameter("MachineName_", ToDBString(EnvironmentUtils.MachineName)),
                DataSource.CreateParameter("Message_", ToDBString(((LogAuditInfo)info).Message)),
                DataSource.CreateParameter("MessageType_", ConnectionLogMessage.VPNClosed),
                DataSource.CreateParameter("ConnectionName_", ToDBString(GetConnectionName(connection))),
                DataSource.CreateParameter("ConnectionTypeName_", ToDBString(connection.ConnectionTypeName)),
                DataSource.CreateParameter("ConnectionID_", connection.ID),
                DataSource.CreateParameter("ConnectionUserName_", ToDBString(ConnectionTypeManager.GetHostUserName(info.Connection, false))),
                DataSource.CreateParameter("StartDateTime_", ((LogAuditInfo)info).StartDateTime),
                DataSource.CreateParameter("EndDateTime_", ((LogAuditInfo)info).EndDateTime),
                DataSource.CreateParameter("StartDateTimeUTC_", ((LogAuditInfo)info).StartDateTimeUtc),
                DataSource.CreateParameter("EndDateTimeUTC_", ((LogAuditInfo)info).EndDateTimeUtc),
                DataSource.CreateParameter("GroupName_", ToDBString(GetConnectionGroup(connection))),
                DataSource.CreateParameter("Comment_", ToDBString(((LogAuditInfo)info).Comment)),
                DataSource.CreateParameter("LoggedUserName_", ToDBString(SecurityManager.CurrentLoggedUserName)),
                DataSource.CreateParameter("Prompt_", DBNull.Value),
                DataSource.CreateParameter("TicketNumber_", DBNull.Value),
                DataSource.CreateParameter("SecurityGroup_", securityGroup),
                DataSource.CreateParameter("Cost_", DBNull.Value),
                DataSource.CreateParameter("Data_", DBNull.Value),
                DataSource.CreateParameter("UserInfoID_", ToDBString(SecurityManager.UserInfoID)),
                DataSource.CreateParameter("SupportClose_", false),
                DataSource.CreateParameter("CloseMode_", DBNull.Value),
                DataSource.CreateParameter("OpenMode_", DBNull.Value),
                DataSource.CreateParameter("HostName_", connection.HostExpanded),
                DataSource.CreateParameter("Application_", ApplicationManager.ApplicationName),
                DataSource.CreateParameter("Version_", ApplicationManager.Version),
                DataSource.CreateParameter("IsEmbedded_", DBNull.Value)
            };
            try
            {
                DataSource.ExecuteNonQuery(InsertConnectionLogSql, parameters);
                return;
            }
            catch (Exception ex)
            {
                if (info.HandleException)
                {
                    LogManager.LogSilentError(ex);
                }
                throw;
            }
        }

        /// <summary>
        /// Writes a VPNOpened row with a fresh ID. The end times stay null, and nothing in this
        /// class later updates this row.
        /// </summary>
        protected override void InsertLog(LogVPNOpenedInfo info)
        {
            if (OfflineManager.IsOffline || info == null)
            {
                return;
            }
            var connection = info.Connection;
            if (connection == null)
            {
                return;
            }
            object securityGroup = GetSecurityGroup(connection);
            IDbDataParameter[] parameters = new IDbDataParameter[]
            {
                DataSource.CreateParameter("ID_", Guid.NewGuid()),
                DataSource.CreateParameter("Username_", ToDBString(SecurityManager.CurrentWindowsUserName)),
                DataSource.CreateParameter("MachineName_", ToDBString(EnvironmentUtils.MachineName)),
                DataSource.CreateParameter("Message_", ToDBString(((LogAuditInfo)info).Message)),
                DataSource.CreateParameter("MessageType_", ConnectionLogMessage.VPNOpened),
                DataSource.CreateParameter("ConnectionName_", ToDBString(GetConnectionName(connection))),
                DataSource.CreateParameter("ConnectionTypeName_", ToDBString(connection.ConnectionTypeName)),
                DataSource.CreateParameter("ConnectionID_", connection.ID),
                DataSource.CreateParameter("ConnectionUserName_", ToDBString(ConnectionTypeManager.GetHostUserName(info.Connection, false))),
                DataSource.CreateParameter("StartDateTime_", ((LogAuditInfo)info).StartDateTime),
                DataSource.CreateParameter("EndDateTime_", DBNull.Value),
                DataSource.CreateParameter("StartDateTimeUTC_", ((LogAuditInfo)info).StartDateTimeUtc),
                DataSource.CreateParameter("EndDateTimeUTC_", DBNull.Value),
                DataSource.CreateParameter("GroupName_", ToDBString(GetConnectionGroup(connection))),
                DataSource.CreateParameter("Comment_", ToDBString(((LogAuditInfo)info).Comment)),
                DataSource.CreateParameter("LoggedUserName_", ToDBString(SecurityManager.CurrentLoggedUserName)),
                DataSource.CreateParameter("Prompt_", DBNull.Value),
                DataSource.CreateParameter("TicketNumber_", DBNull.Value),
                DataSource.CreateParameter("SecurityGroup_", securityGroup),
                DataSource.CreateParameter("Cost_", DBNull.Value),
                DataSource.CreateParameter("Data_", DBNull.Value),
                DataSource.CreateParameter("UserInfoID_", ToDBString(SecurityManager.UserInfoID)),
                DataSource.CreateParameter("SupportClose_", false),
                DataSource.CreateParameter("CloseMode_", DBNull.Value),
                DataSource.CreateParameter("OpenMode_", DBNull.Value),
                DataSource.CreateParameter("HostName_", connection.HostExpanded),
                DataSource.CreateParameter("Application_", ApplicationManager.ApplicationName),
                DataSource.CreateParameter("Version_", ApplicationManager.Version),
                DataSource.CreateParameter("IsEmbedded_", DBNull.Value)
            };
            try
            {
                DataSource.ExecuteNonQuery(InsertConnectionLogSql, parameters);
                
            }
            catch (Exception ex)
            {
                if (info.HandleException)
                {
                    LogManager.LogSilentError(ex);
                }
                throw;
            }
        }
        /// <summary>
        /// Writes the ConnectionOpened row. Its ID is info.ResultID rather than a new GUID, because
        /// LogConnectionClosed later updates the row found by that same ID. GetOpenedConnections
        /// and GetOpenedConnectionInfo select rows of this type.
        /// </summary>
        protected override void InsertLog(LogConnectionOpenedInfo info)
        {
            if (OfflineManager.IsOffline || info == null)
            {
                return;
            }
            var connection = info.Connection;
            if (connection == null)
            {
                return;
            }
            object securityGroup = GetSecurityGroup(connection);
            IDbDataParameter[] parameters = new IDbDataParameter[]
            {
                DataSource.CreateParameter("ID_", info.ResultID),
                DataSource.CreateParameter("Username_", ToDBString(SecurityManager.CurrentWindowsUserName)),
                DataSource.CreateParameter("MachineName_", ToDBString(EnvironmentUtils.MachineName)),
                DataSource.CreateParameter("Message_", ToDBString(((LogAuditInfo)info).Message)),
                DataSource.CreateParameter("MessageType_", ConnectionLogMessage.ConnectionOpened),
                DataSource.CreateParameter("ConnectionName_", ToDBString(GetConnectionName(connection))),
                DataSource.CreateParameter("ConnectionTypeName_", ToDBString(connection.ConnectionTypeName)),
                DataSource.CreateParameter("ConnectionID_", connection.ID),
                DataSource.CreateParameter("ConnectionUserName_", ToDBString(info.ConnectionUserName, 255)),
                DataSource.CreateParameter("StartDateTime_", ((LogAuditInfo)info).StartDateTime),
                DataSource.CreateParameter("EndDateTime_", DBNull.Value),
                DataSource.CreateParameter("StartDateTimeUTC_", ((LogAuditInfo)info).StartDateTimeUtc),
                DataSource.CreateParameter("EndDateTimeUTC_", DBNull.Value),
                DataSource.CreateParameter("GroupName_", ToDBString(GetConnectionGroup(connection))),
                DataSource.CreateParameter("Comment_", ToDBString(((LogAuditInfo)info).Comment)),
                DataSource.CreateParameter("LoggedUserName_", ToDBString(SecurityManager.CurrentLoggedUserName)),
                DataSource.CreateParameter("Prompt_", ToDBString(((LogAuditInfo)info).Prompt)),
                DataSource.CreateParameter("TicketNumber_", ToDBString(((LogAuditInfo)info).TicketNumber)),
                DataSource.CreateParameter("SecurityGroup_", securityGroup),
                DataSource.CreateParameter("Cost_", DBNull.Value),
                DataSource.CreateParameter("Data_", DBNull.Value),
                DataSource.CreateParameter("UserInfoID_", ToDBString(SecurityManager.UserInfoID)),
                DataSource.CreateParameter("SupportClose_", info.SupportClose),
                DataSource.CreateParameter("CloseMode_", DBNull.Value),
                DataSource.CreateParameter("OpenMode_", (int)info.OpenConnectionMode),
                DataSource.CreateParameter("HostName_", connection.HostExpanded),
                DataSource.CreateParameter("Application_", ApplicationManager.ApplicationName),
                DataSource.CreateParameter("Version_", ApplicationManager.Version),
                DataSource.CreateParameter("IsEmbedded_", info.IsEmbedded)
            };
            try
            {
                DataSource.ExecuteNonQuery(InsertConnectionLogSql, parameters);
                return;
            }
            catch (Exception ex)
            {
                if (info.HandleException)
                {
                    LogManager.LogSilentError(ex);
                }
                throw;
            }
        }
        /// <summary>
        /// Writes an administration audit row, which needs no connection. All connection-related
        /// columns, SecurityGroup and HostName are null, and the message type comes from
        /// info.LogMessage.
        /// </summary>
        protected override void InsertLog(LogAdministrationAuditInfo info)
        {
            if (OfflineManager.IsOffline || info == null)
            {
                return;
            }
            string text;
            // A non-empty Name is appended to the message in square brackets with no separator:
            // Message "Entry deleted" and Name "Web" give "Entry deleted[Web]". A null or empty
            // Name appends nothing.
            text = !string.IsNullOrEmpty(info.Name) ? "[" + info.Name + "]" : string.Empty;
            IDbDataParameter[] parameters = new IDbDataParameter[]
            {
                DataSource.CreateParameter("ID_", Guid.NewGuid()),
                DataSource.CreateParameter("Username_", ToDBString(SecurityManager.CurrentWindowsUserName, 255)),
                DataSource.CreateParameter("MachineName_", ToDBString(EnvironmentUtils.MachineName, 255)),
                DataSource.CreateParameter("Message_", ToDBString(((LogAuditInfo)info).Message + text)),
                DataSource.CreateParameter("MessageType_", info.LogMessage),
                DataSource.CreateParameter("ConnectionName_", DBNull.Value),
                DataSource.CreateParameter("ConnectionTypeName_", DBNull.Value),
                DataSource.CreateParameter("ConnectionID_", DBNull.Value),
                DataSource.CreateParameter("ConnectionUserName_", DBNull.Value),
                DataSource.CreateParameter("StartDateTime_", ((LogAuditInfo)info).StartDateTime),
                DataSource.CreateParameter("EndDateTime_", DBNull.Value),
                DataSource.CreateParameter("StartDateTimeUTC_", ((LogAuditInfo)info).StartDateTimeUtc),
                DataSource.CreateParameter("EndDateTimeUTC_", DBNull.Value),
                DataSource.CreateParameter("GroupName_", DBNull.Value),
                DataSource.CreateParameter("Comment_", ToDBString(((LogAuditInfo)info).Comment)),
                DataSource.CreateParameter("LoggedUserName_", ToDBString(SecurityManager.CurrentLoggedUserName, 255)),
                DataSource.CreateParameter("Prompt_", DBNull.Value),
                DataSource.CreateParameter("TicketNumber_", DBNull.Value),
                DataSource.CreateParameter("SecurityGroup_", DBNull.Value),
                DataSource.CreateParameter("Cost_", DBNull.Value),
                DataSource.CreateParameter("Data_", DBNull.Value),
                DataSource.CreateParameter("UserInfoID_", ToDBString(SecurityManager.UserInfoID)),
                DataSource.CreateParameter("SupportClose_", false),
                DataSource.CreateParameter("CloseMode_", DBNull.Value),
                DataSource.CreateParameter("OpenMode_", DBNull.Value),
                DataSource.CreateParameter("HostName_", DBNull.Value),
                DataSource.CreateParameter("Application_", ToDBString(ApplicationManager.Descriptor.ClientApplication.ToString(), 255)),
                DataSource.CreateParameter("Version_", ToDBString(ApplicationManager.Version, 255)),
                DataSource.CreateParameter("IsEmbedded_", DBNull.Value)
            };
            try
            {
                DataSource.ExecuteNonQuery(InsertConnectionLogSql, parameters);
                return;
            }
            catch (Exception ex)
            {
                if (info.HandleException)
                {
                    LogManager.LogSilentError(ex);
                }
                throw;
            }
        }
        /// <summary>
        /// Writes a MacroScriptToolExecution row for a connection. It follows the same layout as
        /// the VPN-opened insert, with null end times and a fresh ID.
        /// </summary>
        protected override void InsertLog(LogMacroScriptToolExecutionInfo info)
        {
            if (OfflineManager.IsOffline || info == null)
            {
                return;
            }
            var connection = info.Connection;
            if (connection == null)
            {
                return;
            }
            object securityGroup = GetSecurityGroup(connection);
            IDbDataParameter[] parameters = new IDbDataParameter[]
            {
                DataSource.CreateParameter("ID_", Guid.NewGuid()),
                DataSource.CreateParameter("Username_", ToDBString(SecurityManager.CurrentWindowsUserName)),
                DataSource.CreateParameter("MachineName_", ToDBString(EnvironmentUtils.MachineName)),
                DataSource.CreateParameter("Message_", ToDBString(((LogAuditInfo)info).Message)),
                DataSource.CreateParameter("MessageType_", ConnectionLogMessage.MacroScriptToolExecution),
                DataSource.CreateParameter("ConnectionName_", ToDBString(GetConnectionName(connection))),
                DataSource.CreateParameter("ConnectionTypeName_", ToDBString(connection.ConnectionTypeName)),
                DataSource.CreateParameter("ConnectionID_", connection.ID),
                DataSource.CreateParameter("ConnectionUserName_", ToDBString(ConnectionTypeManager.GetHostUserName(info.Connection, false))),
                DataSource.CreateParameter("StartDateTime_", ((LogAuditInfo)info).StartDateTime),
                DataSource.CreateParameter("EndDateTime_", DBNull.Value),
                DataSource.CreateParameter("StartDateTimeUTC_", ((LogAuditInfo)info).StartDateTimeUtc),
                DataSource.CreateParameter("EndDateTimeUTC_", DBNull.Value),
                DataSource.CreateParameter("GroupName_", ToDBString(GetConnectionGroup(connection))),
                DataSource.CreateParameter("Comment_", ToDBString(((LogAuditInfo)info).Comment)),
                DataSource.CreateParameter("LoggedUserName_", ToDBString(SecurityManager.CurrentLoggedUserName)),
                DataSource.CreateParameter("Prompt_", DBNull.Value),
                DataSource.CreateParameter("TicketNumber_", DBNull.Value),
                DataSource.CreateParameter("SecurityGroup_", securityGroup),
                DataSource.CreateParameter("Cost_", DBNull.Value),
                DataSource.CreateParameter("Data_", DBNull.Value),
                DataSource.CreateParameter("UserInfoID_", ToDBString(SecurityManager.UserInfoID)),
                DataSource.CreateParameter("SupportClose_", false),
                DataSource.CreateParameter("CloseMode_", DBNull.Value),
                DataSource.CreateParameter("OpenMode_", DBNull.Value),
                DataSource.CreateParameter("HostName_", connection.HostExpanded),
                DataSource.CreateParameter("Application_", ApplicationManager.ApplicationName),
                DataSource.CreateParameter("Version_", ApplicationManager.Version),
                DataSource.CreateParameter("IsEmbedded_", DBNull.Value)
            };
            try
            {
                DataSource.ExecuteNonQuery(InsertConnectionLogSql, parameters);
                return;
            }
            catch (Exception ex)
            {
                if (info.HandleException)
                {
                    LogManager.LogSilentError(ex);
                }
                throw;
            }
        }
        /// <summary>
        /// Purges history older than date in its own connection and transaction. A null date or
        /// offline state does nothing. Errors roll back both statements together and are logged at
        /// debug level without being rethrown.
        /// </summary>
        private void DeleteEntryHistoryBefore(DateTime? date = default(DateTime?))
        {
            if (OfflineManager.IsOffline)
            {
                return;
            }
            if (!date.HasValue)
            {
                return;
            }
            using (IDbConnection dbConnection = DataSource.CreateDbConnection())
            {
                dbConnection.Open();
                // Both statements share this transaction, so the delete and the marking update
                // either both commit or both roll back.
                IDbTransaction dbTransaction = dbConnection.BeginTransaction();
                try
                {
                    DataSource.ExecuteNonQuery("DELETE FROM ConnectionLogHistory WHERE [DateModified] < ?", dbTransaction, new IDbDataParameter[] { DataSource.CreateParameter("DateModified_", date) }, -1);
                    // After the purge, rows with the literal DatabaseID below that still hold Data
                    // have Data set to an empty string and DeleteHistory set to "1". This is the
                    // same marking step DeleteHistoryEntries runs.
                    DataSource.ExecuteNonQuery("UPDATE ConnectionLogHistory SET Data = \"\", DeleteHistory = \"1\" WHERE [DatabaseID] = \"00000000-0000-0000-0000-000000000000\" and [Data] is not null", dbTransaction, null, -1);
                    dbTransaction.Commit();
                    return;
                }
                catch (Exception e)
                {
                    DataSource.Rollback(dbTransaction);
                    LogManager.LogDebug(e, false);
                }
            }
        }
        /// <summary>
        /// Builds one DELETE on ConnectionLogHistory from the given filters and runs it in its own
        /// transaction. whereStatement starts as " WHERE" and switches to " AND" once a predicate
        /// is written. Parameters are added in the same order as the "?" markers.
        /// </summary>
        private void DeleteHistoryEntries(Guid? connectionID, int? historyID, DateTime? date = default(DateTime?))
        {
            if (OfflineManager.IsOffline)
            {
                return;
            }
            using (IDbConnection dbConnection = DataSource.CreateDbConnection())
            {
                dbConnection.Open();
                IDbTransaction dbTransaction = dbConnection.BeginTransaction();
                try
                {
                    var parameters = new List<IDbDataParameter>();
                    string sql = "DELETE FROM ConnectionLogHistory";
                    string whereStatement = " WHERE";
                    // With no filter at all, every row's Data is cleared first, and the DELETE
                    // then targets rows modified before the current time. A failure of the
                    // clearing UPDATE is logged and the delete still proceeds.
                    if (!connectionID.HasValue && !historyID.HasValue && !date.HasValue)
                    {
                        sql = sql + whereStatement + " [DateModified] < ?";
                        parameters.Add(DataSource.CreateParameter("DateModified_", DateTime.Now));
                        whereStatement = " AND";
                        try
                        {
                            DataSource.ExecuteNonQuery("UPDATE ConnectionLogHistory SET Data = null", dbTransaction);
                        }
                        catch (Exception e)
                        {
                            LogManager.LogSilentError(e);
                        }
                    }
                    // A connection filter keeps the delete to that connection's rows.
                    // DeleteHistory(Guid) produces "DELETE FROM ConnectionLogHistory WHERE
                    // [ConnectionID] = ?".
                    if (connectionID.HasValue)
                    {
                        sql = sql + whereStatement + " [ConnectionID] = ?";
                        whereStatement = " AND";
                        parameters.Add(DataSource.CreateParameter("ConnectionID_", connectionID.Value));

                    }
                    // Appended with the current whereStatement. Through DeleteHistory(Guid, int)
                    // this always follows the connection predicate, giving "... WHERE
                    // [ConnectionID] = ? AND [ID] = ?".
                    if (historyID.HasValue)
                    {
                        sql = sql + whereStatement + " [ID] = ?";
                        parameters.Add(DataSource.CreateParameter("ID_", historyID.Value));
                    }
                    if (date.HasValue)
                    {
                        // Without a connection filter, rows older than date have Data nulled in
                        // the same transaction before the DELETE. A failure there is logged and
                        // the delete continues.
                        if (!connectionID.HasValue)
                        {
                            sql = sql + whereStatement + " [DateModified] < ?";
                            parameters.Add(DataSource.CreateParameter("DateModified_", date.Value));
                            whereStatement = " AND";
                            try
                            {
                                DataSource.ExecuteNonQuery("UPDATE ConnectionLogHistory SET Data = null WHERE [DateModified] < ?", dbTransaction, new IDbDataParameter[] { DataSource.CreateParameter("DateModified_", date.Value) }, -1);
                            }
                            catch (Exception e)
                            {
                                LogManager.LogSilentError(e);
                            }
                        }
                        sql = sql + whereStatement + " [DateModified] < ?";
                        parameters.Add(DataSource.CreateParameter("DateModified_", date.Value));
                    }

                    try
                    {
                        // The marking UPDATE runs before the DELETE in the same transaction, for
                        // every combination of filters.
                        DataSource.ExecuteNonQuery("UPDATE ConnectionLogHistory SET Data = \"\", DeleteHistory = \"1\" WHERE [DatabaseID] = \"00000000-0000-0000-0000-000000000000\" and [Data] is not null", dbTransaction, null, -1);
                        DataSource.ExecuteNonQuery(sql, dbTransaction, parameters.ToArray(), -1);
                        // A failure in the marking update, the delete or the commit is logged
                        // silently here and is not rethrown, so callers are never told that the
                        // history was not removed.
                        dbTransaction.Commit();
                    }
                    catch (Exception e)
                    {
                        LogManager.LogSilentError(e);
                    }
                }
                catch
                {
                    // This rollback covers exceptions raised while building the statement or
                    // running the earlier Data-clearing steps that escape their own handlers.
                    DataSource.Rollback(dbTransaction);
                }
            }
        }
    }
}
