/*
 * Stores and reads per-connection states (checked out, edit-locked, closed) as rows of a
 * ConnectionState table reached through the parent database data source. Every public operation
 * first checks the same gate: the source is supported, the data source settings allow connection
 * states, and the manager is not offline; when the gate fails, the method returns false or null
 * without touching the database. Check-out and edit lock add new rows rather than updating old
 * ones. Closing, check-in and lock release then rewrite the State column of existing rows. Reads
 * keep only rows whose expiration is null or later than now, so an expired lock or check-out is
 * simply ignored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Business.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class DatabaseStateSubDataSource : StateSubDataSource
    {
        /// <summary>
        /// The parent cast with 'as', so this is null when Parent is some other data source type.
        /// DeleteAllStatesFromConnection, ReleaseLockEdit and UpdateConnectionState check for that
        /// null; the other methods dereference it directly.
        /// </summary>
        private DatabaseConnectionDataSource DatabaseParent
        {
            get
            {
                return Parent as DatabaseConnectionDataSource;
            }
        }

        /// <summary>
        /// Closes every state row of the connection through UpdateConnectionState, whichever user
        /// or state wrote it; returns true only if a row changed.
        /// </summary>
        public override bool CheckIn(Guid connectionID)
        {
            return UpdateConnectionState(connectionID, ConnectionStateType.Closed);
        }

        /// <summary>
        /// Inserts a new CheckedOut row for the current user, repository and machine; it returns
        /// true only when it inserted the row. It returns false when the gate fails, the connection
        /// is null or has an empty ID, or CheckOutExists already finds a CheckedOut row for it.
        /// That check ignores expiration, so an expired but still CheckedOut row blocks a new
        /// check-out until it is checked in. A null expirationDate gives a row that GetCheckOut
        /// treats as never expiring.
        /// </summary>
        public override bool CheckOut(Connection connection, string comment, DateTime? expirationDate)
        {
            if (IsSupported &&
                DataSourceManager.DataSourceSettings.AllowConnectionStates &&
                OfflineManager.IsOffline == false &&
                connection != null &&
                connection.ID != Guid.Empty &&
                CheckOutExists(connection.ID) == false)
            {
                // A fresh Guid is the row key, and CreationDate is UTC so that it compares with
                // the UTC times used in the expiration filters. Exceptions from the insert are not
                // caught here.
                IDbDataParameter[] parameters = new IDbDataParameter[]
                    {
                        DatabaseParent.CreateParameter("ConnectionStateID", Guid.NewGuid()),
                        DatabaseParent.CreateParameter("ConnectionID", connection.ID),
                        DatabaseParent.CreateParameter("RepositoryID", RepositoryManager.RepositoryID),
                        DatabaseParent.CreateParameter("UserID", SecurityManager.UserInfoID),
                        DatabaseParent.CreateParameter("State", ConnectionStateType.CheckedOut),
                        DatabaseParent.CreateParameter("Comment", comment),
                        DatabaseParent.CreateParameter("ExpirationDate", expirationDate),
                        DatabaseParent.CreateParameter("MachineName", EnvironmentUtils.MachineName),
                        DatabaseParent.CreateParameter("CreationDate", DateTime.UtcNow),
                        DatabaseParent.CreateParameter("CreationUsername", SecurityManager.CurrentWindowsUserName),
                        DatabaseParent.CreateParameter("CreationLoggedUserName", SecurityManager.CurrentLoggedUserName)
                    };
                string sqlReset = "INSERT INTO {0}ConnectionState (ConnectionStateID, ConnectionID, RepositoryID, UserID, State, Comment, ExpirationDate, MachineName, CreationDate, CreationUserName, CreationLoggedUserName) "
                                  + "VALUES (@ConnectionStateID, @ConnectionID, @RepositoryID, @UserID, @State, @Comment, @ExpirationDate, @MachineName, @CreationDate, @CreationUsername, @CreationLoggedUserName)";
                DatabaseParent.ExecuteNonQuery(string.Format(sqlReset, DatabaseParent.SQLTablePrefix), parameters);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes every state row of the connection, of any user or state. Returns true only when
        /// at least one row was deleted, so false can mean the gate failed or there was nothing to
        /// delete.
        /// </summary>
        public override bool DeleteAllStatesFromConnection(Guid connectionID)
        {
            if (IsSupported &&
                DataSourceManager.DataSourceSettings.AllowConnectionStates &&
                OfflineManager.IsOffline == false &&
                connectionID != Guid.Empty &&
                DatabaseParent != null)
            {
                IDbDataParameter[] param = new IDbDataParameter[]
                    {
                        DatabaseParent.CreateParameter("ConnectionID", connectionID)
                    };
                return DatabaseParent.ExecuteNonQuery(string.Format("DELETE FROM [{0}ConnectionState] WHERE ConnectionID = @ConnectionID", DatabaseParent.SQLTablePrefix), param) > 0;
            }
            return false;
        }

        /// <summary>
        /// Lists the states of all connections in the current repository that have no expiration or
        /// one later than the database's current timestamp. It returns null when the gate fails,
        /// which callers must tell apart from an empty array.
        /// </summary>
        public override ConnectionStateInformation[] GetAllConnectionStates()
        {
            if (IsSupported &&
                DataSourceManager.DataSourceSettings.AllowConnectionStates &&
                OfflineManager.IsOffline == false)
            {
                List<ConnectionStateInformation> ret = new List<ConnectionStateInformation>();

                IDbDataParameter[] param = new IDbDataParameter[]
                    {
                        DatabaseParent.CreateParameter("RepositoryID", RepositoryManager.RepositoryID)
                    };

                // Any failure while opening, querying or reading is only logged at debug level.
                // The rows read before the failure are still returned, so a partial or empty array
                // can stand for an error.
                try
                {
                    using (IDbConnection conn = DatabaseParent.CreateDbConnection())
                    {
                        DatabaseParent.OpenConnection(conn);
                        {
                            // Only {0} (table prefix) and {1} (the dialect's current-timestamp
                            // expression) appear in the format string. The expiration test is
                            // therefore done by the database clock, not the client clock.
                            string sql = String.Format("select ConnectionID,UserID,State,ExpirationDate,MachineName from {0}ConnectionState where RepositoryID = @RepositoryID and(expirationDate>{1} or expirationDate is null)", DatabaseParent.SQLTablePrefix, DatabaseParent.CurrentTimestampSql, DatabaseParent.SQLGetDateAdd("dd", 60 * 24 * 31, DatabaseParent.CurrentTimestampSql));
                            using (IDataReader r = DatabaseParent.ExecuteReader(sql, conn, param))
                            {
                                while (r.Read())
                                {
                                    // Column order in the reader matches the SELECT list: 0
                                    // ConnectionID, 1 UserID, 2 State, 3 ExpirationDate
                                    // (nullable), 4 MachineName.
                                    ConnectionStateInformation csi = new ConnectionStateInformation
                                    {
                                        ConnectionID = r.ReadGuid(0),
                                        UserID = r.ReadGuid(1),
                                        State = r.ReadEnum<ConnectionStateType>(2),
                                        ExpirationDate = r.ReadNullableDateTime(3),
                                        MachineName = r.ReadString(4),
                                    };
                                    ret.Add(csi);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    LogManager.LogDebug(e, false);
                }

                return ret.ToArray();
            }

            return null;
        }

        /// <summary>
        /// Returns the newest active CheckedOut row for the connection, or null if there is none,
        /// the gate fails or reading fails. canRetry lets a failed database call try once more: the
        /// first call passes true and the recursive call passes false. Two failures in a row
        /// therefore return null after two errors are logged.
        /// </summary>
        public override ConnectionStateInformationDetail GetCheckOut(string connectionID, bool canRetry = true)
        {
            if (IsSupported &&
                DataSourceManager.DataSourceSettings.AllowConnectionStates &&
                OfflineManager.IsOffline == false &&
                !String.IsNullOrEmpty(connectionID))
            {
                string sql = "SELECT ConnectionID, RepositoryID, UserID, State, Comment, ExpirationDate, MachineName, CreationDate, CreationUsername, CreationLoggedUserName "
                    + "FROM {0}ConnectionState";

                // The parent supplies a top clause placed after SELECT and a limit clause placed
                // at the end, so the same text asks for one row. With ORDER BY CreationDate DESC,
                // that row is the most recent one.
                sql = sql.Replace("SELECT ", "SELECT " + DatabaseParent.GetTopClause(1) + " ");

                // Unlike GetAllConnectionStates, expiration here is compared with a client-side
                // UTC time passed as @ExpirationDate. A row expiring at 10:05 UTC is found at
                // 10:04 UTC but not at 10:06 UTC.
                sql += " WHERE ConnectionID = @ConnectionID AND State = @State AND (ExpirationDate IS NULL OR ExpirationDate > @ExpirationDate) ORDER BY CreationDate DESC " + DatabaseParent.GetLimitClause(1);

                IDbDataParameter[] param = new IDbDataParameter[]
                    {
                        DatabaseParent.CreateParameter("ConnectionID", connectionID),
                        DatabaseParent.CreateParameter("State", ConnectionStateType.CheckedOut),
                        DatabaseParent.CreateParameter("ExpirationDate", DateTime.UtcNow)
                    };

                try
                {
                    using (IDbConnection conn = DatabaseParent.CreateDbConnection())
                    {
                        DatabaseParent.OpenConnection(conn);
                        using (IDataReader r = DatabaseParent.ExecuteReader(string.Format(sql, DatabaseParent.SQLTablePrefix), conn, param))
                        {
                            if (r.Read())
                            {
                                // A row whose fields fail to convert is logged at debug level, and
                                // control falls through to the final return null. Retry is not
                                // used for this case.
                                try
                                {
                                    return new ConnectionStateInformationDetail
                                    {
                                        ConnectionID = r.ReadGuid(0),
                                        RepositoryID = r.ReadGuid(1),
                                        UserID = r.ReadGuid(2),
                                        State = r.ReadEnum<ConnectionStateType>(3),
                                        Comment = r.ReadString(4),
                                        ExpirationDate = r.ReadNullableDateTime(5),
                                        MachineName = r.ReadString(6),
                                        CreationDate = r.ReadDateTime(7),
                                        CreationUsername = r.ReadString(8),
                                        CreationLoggedUserName = r.ReadString(9),
                                    };
                                }
                                catch (Exception e)
                                {
                                    LogManager.LogDebug(e, false);
                                }
                            }
                            else
                            {
                                return null;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogManager.LogError(ex);
                    if (canRetry)
                    {
                        LogManager.LogError("DB : Third try error : Cannot recover the connection state");
                        return GetCheckOut(connectionID, false);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same lookup as GetCheckOut but for LockEdit rows, and it reads fewer columns, since a
        /// lock stores no comment or expiration in the result. This method has no outer try, so
        /// connection or query exceptions reach the caller. Only a failure converting the row is
        /// logged, and then it returns null.
        /// </summary>
        public override ConnectionStateInformationDetail GetLockEdit(string connectionID)
        {
            if (IsSupported &&
                DataSourceManager.DataSourceSettings.AllowConnectionStates &&
                OfflineManager.IsOffline == false &&
                !String.IsNullOrEmpty(connectionID))
            {
                string sql = "SELECT ConnectionID, RepositoryID, UserID, State, MachineName, CreationDate, CreationUsername, CreationLoggedUserName "
                    + "FROM {0}ConnectionState";

                sql = sql.Replace("SELECT ", "SELECT " + DatabaseParent.GetTopClause(1) + " ");

                sql += " WHERE ConnectionID = @ConnectionID AND (State = @State) AND (ExpirationDate IS NULL OR ExpirationDate > @ExpirationDate) ORDER BY CreationDate DESC " + DatabaseParent.GetLimitClause(1);

                IDbDataParameter[] param = new IDbDataParameter[]
                    {
                        DatabaseParent.CreateParameter("ConnectionID", connectionID),
                        DatabaseParent.CreateParameter("State", ConnectionStateType.LockEdit),
                        DatabaseParent.CreateParameter("ExpirationDate", DateTime.UtcNow)
                    };

                using (IDbConnection conn = DatabaseParent.CreateDbConnection())
                {
                    DatabaseParent.OpenConnection(conn);
                    using (IDataReader r = DatabaseParent.ExecuteReader(string.Format(sql, DatabaseParent.SQLTablePrefix), conn, param))
                    {
                        if (r.Read())
                        {
                            try
                            {
                                // The reader columns here are 0 ConnectionID, 1 RepositoryID, 2
                                // UserID, 3 State, 4 MachineName, 5 CreationDate, 6
                                // CreationUsername and 7 CreationLoggedUserName. These are shifted
                                // from GetCheckOut because Comment and ExpirationDate are not
                                // selected.
                                return new ConnectionStateInformationDetail
                                {
                                    ConnectionID = r.ReadGuid(0),
                                    RepositoryID = r.ReadGuid(1),
                                    UserID = r.ReadGuid(2),
                                    State = r.ReadEnum<ConnectionStateType>(3),
                                    MachineName = r.ReadString(4),
                                    CreationDate = r.ReadDateTime(5),
                                    CreationUsername = r.ReadString(6),
                                    CreationLoggedUserName = r.ReadString(7),
                                };
                            }
                            catch (Exception e)
                            {
                                LogManager.LogDebug(e, false);
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Records an edit lock by inserting a LockEdit row. It returns true when the row is
        /// inserted and also when the insert fails with a duplicate-key SQL error. It returns false
        /// when the gate fails, the connection is null, has an empty ID, or is a virtual group. Any
        /// other SqlException is rethrown to the caller.
        /// </summary>
        public override bool LockEdit(Connection connection)
        {
            if (IsSupported &&
                DataSourceManager.DataSourceSettings.AllowConnectionStates &&
                OfflineManager.IsOffline == false &&
                connection != null &&
                connection.ID != Guid.Empty)
            {
                if (connection.ConnectionType == ConnectionType.Group && connection.GroupDetails.IsVirtual)
                {
                    return false;
                }

                // The lock lapses on its own five minutes after creation. For example, a lock made
                // at 10:00 UTC stops being returned by GetLockEdit after 10:05 UTC, even if
                // ReleaseLockEdit is never called.
                DateTime expireDate = DateTime.UtcNow.AddMinutes(5);

                IDbDataParameter[] parameters = new IDbDataParameter[]
                    {
                        DatabaseParent.CreateParameter("ConnectionStateID", Guid.NewGuid()),
                        DatabaseParent.CreateParameter("ConnectionID", connection.ID),
                        DatabaseParent.CreateParameter("RepositoryID", RepositoryManager.RepositoryID),
                        DatabaseParent.CreateParameter("UserID", SecurityManager.UserInfoID),
                        DatabaseParent.CreateParameter("State", ConnectionStateType.LockEdit),
                        DatabaseParent.CreateParameter("ExpirationDate", expireDate),
                        DatabaseParent.CreateParameter("MachineName", EnvironmentUtils.MachineName),
                        DatabaseParent.CreateParameter("CreationDate", DateTime.UtcNow),
                        DatabaseParent.CreateParameter("CreationUsername", SecurityManager.CurrentWindowsUserName),
                        DatabaseParent.CreateParameter("CreationLoggedUserName", SecurityManager.CurrentLoggedUserName)
                    };
                string sqlReset = "INSERT INTO [{0}ConnectionState] (ConnectionStateID, ConnectionID, RepositoryID, UserID, State, ExpirationDate, MachineName, CreationDate, CreationUsername, CreationLoggedUserName) "
                                  + "VALUES (@ConnectionStateID, @ConnectionID, @RepositoryID, @UserID, @State, @ExpirationDate, @MachineName, @CreationDate, @CreationUsername, @CreationLoggedUserName)";
                try
                {
                    DatabaseParent.ExecuteNonQuery(string.Format(sqlReset, DatabaseParent.SQLTablePrefix), parameters);
                }
                catch (System.Data.SqlClient.SqlException sqlException)
                {
                    // A duplicate key is taken as the lock already being in place, so the call
                    // still reports success.
                    if (ErrorManager.IsSQLException(sqlException, Resources.Constants.SQLErrorNumberDuplicateKey))
                    {
                        return true;
                    }
                    else
                    {
                        throw;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Closes only the rows written by the current user for this connection, whatever their
        /// previous state, and stamps them with this machine's name. It returns true even when no
        /// row matched, unlike UpdateConnectionState.
        /// </summary>
        public override bool MarkAsClosed(Guid connectionID)
        {
            if (IsSupported &&
                DataSourceManager.DataSourceSettings.AllowConnectionStates &&
                OfflineManager.IsOffline == false &&
                connectionID != Guid.Empty)
            {
                IDbDataParameter[] param = new IDbDataParameter[]
                    {
                        DatabaseParent.CreateParameter("ConnectionID", connectionID),
                        DatabaseParent.CreateParameter("State", ConnectionStateType.Closed),
                        DatabaseParent.CreateParameter("UserID", SecurityManager.UserInfoID),
                        DatabaseParent.CreateParameter("MachineName", EnvironmentUtils.MachineName)
                    };
                DatabaseParent.ExecuteNonQuery(string.Format("UPDATE {0}ConnectionState SET State = @State, MachineName = @MachineName WHERE ConnectionID = @ConnectionID AND UserId = @UserID", DatabaseParent.SQLTablePrefix), param);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same effect as CheckIn: all rows of the connection are set to Closed, not only those of
        /// the current user.
        /// </summary>
        public override bool MarkAsClosedRunnings(Guid connectionID)
        {
            return UpdateConnectionState(connectionID, ConnectionStateType.Closed);
        }

        /// <summary>
        /// Turns only LockEdit rows of the connection into Closed, leaving check-outs untouched,
        /// whichever user made the lock. It returns true whenever the gate passes, even if there
        /// was no lock to release.
        /// </summary>
        public override bool ReleaseLockEdit(Guid connectionID)
        {
            if (IsSupported &&
                DataSourceManager.DataSourceSettings.AllowConnectionStates &&
                OfflineManager.IsOffline == false &&
                connectionID != Guid.Empty &&
                DatabaseParent != null)
            {
                IDbDataParameter[] param = new IDbDataParameter[]
                    {
                        DatabaseParent.CreateParameter("ConnectionID", connectionID),
                        DatabaseParent.CreateParameter("State", ConnectionStateType.Closed),
                        DatabaseParent.CreateParameter("LockState", ConnectionStateType.LockEdit)
                    };
                DatabaseParent.ExecuteNonQuery(string.Format("UPDATE [{0}ConnectionState] SET State = @State WHERE ConnectionID = @ConnectionID AND State = @LockState", DatabaseParent.SQLTablePrefix), param);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Protected virtual, so a subclass can change how CheckOut decides that a check-out
        /// already exists. It matches any CheckedOut row for the connection regardless of user,
        /// repository or expiration. ExecuteScalar yields null when no row matches, which is what
        /// the comparison tests.
        /// </summary>
        protected virtual bool CheckOutExists(Guid connectionID)
        {
            if (IsSupported && connectionID != Guid.Empty && DataSourceManager.DataSourceSettings.AllowConnectionStates &&
                OfflineManager.IsOffline == false)
            {
                IDbDataParameter[] param = new IDbDataParameter[]
                {
                    DatabaseParent.CreateParameter("ConnectionID", connectionID),
                    DatabaseParent.CreateParameter("State", ConnectionStateType.CheckedOut)
                };
                return DatabaseParent.ExecuteScalar<object>(string.Format("SELECT ConnectionID FROM [{0}ConnectionState] WHERE ConnectionID = @ConnectionID AND State = @State", DatabaseParent.SQLTablePrefix), param) != null;
            }

            return false;
        }

        /// <summary>
        /// Shared by CheckIn and MarkAsClosedRunnings. It sets the given state on every row of the
        /// connection, of any user, previous state or expiration. The return value is true only
        /// when the database reports at least one affected row.
        /// </summary>
        private bool UpdateConnectionState(Guid connectionID, ConnectionStateType state)
        {
            if (IsSupported &&
                DataSourceManager.DataSourceSettings.AllowConnectionStates &&
                OfflineManager.IsOffline == false &&
                connectionID != Guid.Empty &&
                DatabaseParent != null)
            {
                IDbDataParameter[] param = new IDbDataParameter[]
                    {
                        DatabaseParent.CreateParameter("ConnectionID", connectionID),
                        DatabaseParent.CreateParameter("State", state)
                    };
                return DatabaseParent.ExecuteNonQuery(string.Format("UPDATE [{0}ConnectionState] SET State = @State WHERE ConnectionID = @ConnectionID", DatabaseParent.SQLTablePrefix), param) > 0;
            }
            return false;
        }
    }
}
