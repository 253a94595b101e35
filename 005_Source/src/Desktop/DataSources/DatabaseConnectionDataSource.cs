/*
 * Runs SQL against this data source's database and turns the results into integers, DataTables,
 * connection lists and connection-type lists. Each query path opens a DebugStopwatchManager timing
 * scope, builds a command with CreateDbCommand, attaches parameters with AddParameters and calls
 * PrepareDbCommand before executing. GetConnections reads rows through ListConnections on a
 * connection it opens itself, stores the repository and cache bytes on the base class, and parses
 * the connections once that connection is disposed. If no repository comes back and the security
 * layer supports repositories, it informs the user and throws UserCancelConnectionException
 * instead of returning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data;

using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Utils;
using System.Security.Cryptography;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The DatabaseConnectionDataSource is the database dependant implementation of the IConnectionDataSource.  
    /// </summary>
    public abstract partial class DatabaseConnectionDataSource : BaseConnectionDataSource, IDatabaseUpdater
    {
        #region Public Method
        /// <summary>
        /// Excecute a command that return a int
        /// </summary>
        public int ExecuteScalar(string sql, IDbConnection dbConnection, IDbDataParameter[] parameters)
        {
            // The timing scope is labelled with the formatted SQL and disposed when the method
            // returns, so it covers command creation and execution.
            using (DebugStopwatchManager.Create(FormatLogSQL(sql), Global.StopwatchOn, Global.StopwatchProfilerLevelSQL))
            {
                using (IDbCommand cmd = CreateDbCommand(sql, dbConnection))
                {
                    AddParameters(cmd, parameters);

                    object objReturn = null;
                    int ret = 0;

                    PrepareDbCommand(cmd);
                    objReturn = cmd.ExecuteScalar();

                    // A DBNull result becomes 0, so a NULL aggregate reads as 0. A null result
                    // from an empty row set also yields 0, because Convert.ToInt32 maps null to 0.
                    if (objReturn != DBNull.Value)
                        ret = Convert.ToInt32(objReturn);

                    return ret;
                }
            }
        }

        /// <summary>
        /// Exectute a script
        /// </summary>
        public virtual int ExecuteScript(string script, IDbConnection dbConnection)
        {
            // Scripts take no parameters and use the global SQL command timeout rather than the
            // command's default.
            return ExecuteNonQuery(script, dbConnection, null, Daldevel.RemoteDesktopManager.Global.SqlCommandTimeout);
        }

        /// <summary>
        /// Exectute a script
        /// </summary>
        public virtual int ExecuteScript(string script, IDbTransaction dbTransaction)
        {
            return ExecuteNonQuery(script, dbTransaction, null, Daldevel.RemoteDesktopManager.Global.SqlCommandTimeout);
        }

        public override Connection[] GetConnections()
        {
            using (var wat = DebugStopwatchManager.Create("Get connections", Global.StopwatchOn, ProfilerLevel.CONNECTION))
            {
                int cacheVersion;
                List<Connection> connections;
                byte[] cacheData;
                List<DatabaseConnectionInformation> connectionInformations;
                RepositoryEntity repository;


                using (var conn = this.CreateDbConnection())
                {

                    // When no connection can be created, an empty array is returned and Repository
                    // and ConnectionCacheVersion are left unchanged.
                    if (conn == null)
                    {
                        return new Connection[0];
                    }

                    // The connection must be open before the command that lists connections is
                    // created and run on it.
                    this.OpenConnection(conn);

                    using (var cmd = this.CreateDbCommandGetConnections(conn, false))
                    using (var wat1 = DebugStopwatchManager.Create(this.FormatLogSQL(cmd), Global.StopwatchOn, Global.StopwatchProfilerLevelSQL))
                    {
                            // One read returns the connection rows plus, through out parameters,
                            // the parsed connections, the cache bytes, the cache version and the
                            // repository.
                            connectionInformations = this.ListConnections(cmd, out connections, out cacheData, out cacheVersion, out repository);
                    }

                    // Repository is assigned even when it is null; the check after parsing relies
                    // on that value.
                    base.Repository = repository;
                }

                // Parsing and merging happen after the database connection has been disposed and
                // use only the values read above.
                ParseConnection(cacheVersion, connections);
                UpdateConnectionInformations(connectionInformations, connections);

                // The raw cache bytes from the read become the data source's cache version.
                base.ConnectionCacheVersion = cacheData;
                connectionInformations.ForEach(r => ExtractLog(r));

                // Connections are returned when a repository was found or when repositories are
                // not supported; a null list gives an empty array.
                if (base.Repository != null || !base.Security.IsRepositorySupported)
                    return connections != null ? connections.ToArray() : new Connection[0];
                else
                {
                    // Verify if user do not have any access to repository
                    RepositoryManager.Refresh(true);
                    // Repositories is read after a forced refresh so the choice below reflects the
                    // user's current access.
                    var userAccessibleRepo = RepositoryManager.Repositories;

                    if (userAccessibleRepo.IsNullOrEmpty())
                    {
                        // The message resource is formatted with the logged-in user name and an
                        // empty string as its second argument.
                        var ownerLogin = Daldevel.RemoteDesktopManager.Properties.MsgResources.UserXHasNotBeenGrantedAccessRightsToRepositoryYPleaseContactYourSystemAdministrator;

                        var msg = string.Format(ownerLogin, SecurityManager.CurrentLoggedUserName, string.Empty);
                        UIService.ShowErrorMessage(msg, false);
                    }
                    else
                    {
                        // When the user can reach other repositories, the one that sorts first by
                        // name is passed to NotifyNoRepositoryAccess.
                        NotifyNoRepositoryAccess(userAccessibleRepo.OrderBy(s => s.Name).First());
                    }

                    // Both branches end here, so the caller never gets a connection list when the
                    // user has no repository access.
                    throw new UserCancelConnectionException();
                }
            }
        }

        public override Connection[] GetConnectionsWithMultiVaultFilter(Guid[] vaultIDs, MultiVaultSearchItemParameters searchParameters)
        {
            // Without multi-vault search support, an empty array is returned and no query is run.
            if (!this.SupportMultiVaultSearch)
                return new Connection[0];

            List<Connection> connections = new List<Connection>();

            var vaultConnections = this.GetFilteredConnectionSearchListForMultiVaultDialog(vaultIDs, searchParameters);
            connections.AddRange(vaultConnections);

            // Private-vault results come only when requested and are appended after the
            // shared-vault results.
            if (searchParameters.IncludePrivateVault)
            {
                var privateVaultConnections = this.GetPersonalVaultConnectionListForMultiVaultDialog(searchParameters);
                connections.AddRange(privateVaultConnections);
            }

            return connections.ToArray();
        }

        public override ConnectionType[] GetConnectionTypes(Guid[] vaultIDs)
        {
            if (!this.SupportMultiVaultSearch)
                return new ConnectionType[0];

            var filter = string.Empty;

            // Builds a comma-separated list of quoted IDs; for two vault IDs A and B the filter is
            // 'A', 'B'.
            if (vaultIDs != null && vaultIDs.Count() > 0)
            {
                for (int i = 0; i < vaultIDs.Length; i += 1)
                {
                    var vaultID = vaultIDs[i];

                    if(string.IsNullOrWhiteSpace(filter))
                        filter = "'" + vaultID.ToString() + "'";
                    else 
                        filter += ", " + "'" + vaultID.ToString() + "'";
                    
                }
            }

            // A null or empty ID array leaves the filter blank, so the query is skipped and an
            // empty array is returned.
            if (string.IsNullOrWhiteSpace(filter))
                return new ConnectionType[0];

            // The SQL resource is formatted with the table prefix and the quoted ID list.
            var dt = GetData(string.Format(DataSourceResources.GetDistinctConnectionTypesFromVaultsSQL, this.SQLTablePrefix, filter));
            var list = new List<ConnectionType>();

            foreach (DataRow dataRow in dt.Rows)
            {
                // The integer column is cast straight to the enum, so values with no named member
                // pass through unchanged.
                var type = (ConnectionType)DataRowHelper.GetIntField(dataRow, "ConnectionType");
                list.Add(type);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Get a data table for a specific command
        /// </summary>
        public System.Data.DataTable GetData(string sql, IDbDataParameter[] parameters = null)
        {
            // This overload creates and opens its own connection, which is disposed together with
            // the command.
            using (DebugStopwatchManager.Create(FormatLogSQL(sql), Global.StopwatchOn, Global.StopwatchProfilerLevelSQL))
            using (var conn = CreateDbConnection())
            {
                OpenConnection(conn);

                using (IDbCommand dbCommand = base.CreateDbCommand(sql, conn))
                {
                    AddParameters(dbCommand, parameters);

                    System.Data.DataSet ds;
                    System.Data.DataTable dt;

                    PrepareDbCommand(dbCommand);
                    IDbDataAdapter adapter = CreateDbDataAdapter(dbCommand);
                    ds = new System.Data.DataSet();
                    adapter.Fill(ds);
                    // Only the first table of the filled DataSet is returned; any further result
                    // sets are dropped.
                    dt = ds.Tables[0];

                    return dt;
                }
            }
        }

        /// <summary>
        /// Gets a data table from the sql using an explicit connection string
        /// </summary>
        public System.Data.DataTable GetData(string sql, IDbDataParameter[] parameters, string connectionString)
        {
            // OpenConnection is not called here; the connection built from the given string goes
            // as created to the command and adapter.
            using (DebugStopwatchManager.Create(FormatLogSQL(sql), Global.StopwatchOn, Global.StopwatchProfilerLevelSQL))
            using (var conn = CreateDbConnection(connectionString))
            using (IDbCommand dbCommand = base.CreateDbCommand(sql, conn))
            {
                AddParameters(dbCommand, parameters);

                System.Data.DataSet ds;
                System.Data.DataTable dt;

                PrepareDbCommand(dbCommand);
                IDbDataAdapter adapter = CreateDbDataAdapter(dbCommand);
                ds = new System.Data.DataSet();
                adapter.Fill(ds);
                dt = ds.Tables[0];

                return dt;
            }
        }

        /// <summary>
        /// gets a data table from the sql using an existing connection
        /// </summary>
        public System.Data.DataTable GetData(string sql, IDbDataParameter[] parameters, IDbConnection dbConnection)
        {
            // A null connection returns null instead of throwing. A connection that is passed in
            // is not disposed here, so it stays owned by the caller.
            if (dbConnection == null)
                return null;

            using (DebugStopwatchManager.Create(FormatLogSQL(sql), Global.StopwatchOn, Global.StopwatchProfilerLevelSQL))
            {
                using (IDbCommand cmd = CreateDbCommand(sql, dbConnection))
                {
                    AddParameters(cmd, parameters);

                    DataSet ds;
                    System.Data.DataTable dt;

                    PrepareDbCommand(cmd);
                    IDbDataAdapter adapter = CreateDbDataAdapter(cmd);
                    ds = new DataSet();
                    adapter.Fill(ds);
                    dt = ds.Tables[0];

                    return dt;
                }
            }
        }
        #endregion Public Method
    }
}
