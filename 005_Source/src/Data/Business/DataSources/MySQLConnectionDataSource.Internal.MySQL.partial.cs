/*
 * Builds MySQL connection strings and runs MySQL statements for a database-backed data source.
 * MySQLConnectionString assembles a string from the source's stored host, database, port and
 * timeout plus the given credentials, then passes it to InjectAdvancedSettings.
 * GetConnectionStringWithAppendDatabaseParameters instead rewrites a caller-supplied string.
 * ExecuteScriptCore splits a script into statements and runs each on one command, so all of them
 * share the caller's connection and transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using MySql.Data.MySqlClient;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using Daldevel.RemoteDesktopManager.Managers;
using System.Data.Common;
using Core;
using Core.Graphics;
using Daldevel;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.DataSources.MySQL;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class MySQLConnectionDataSource : DatabaseConnectionDataSource
    {
        /// <summary>
        /// Only non-empty values are written to the builder, so library defaults apply to anything
        /// left blank. The server comes from ResolveHostIp rather than from Host directly.
        /// </summary>
        private string MySQLConnectionString(string userName, string password)
        {
            MySqlConnectionStringBuilder connectionBuilder = new MySqlConnectionStringBuilder();

            if (!string.IsNullOrEmpty(Database))
            {
                connectionBuilder.Database = Database;
            }

            if (!string.IsNullOrEmpty(Host))
            {
                connectionBuilder.Server = this.ResolveHostIp();
            }

            if (!string.IsNullOrEmpty(userName))
            {
                connectionBuilder.UserID = userName;
            }

            if (!string.IsNullOrEmpty(password))
            {
                connectionBuilder.Password = password;
            }

            // Port 3306 is the MySQL default, so it is left out of the string.
            if (Port != 3306)
            {
                connectionBuilder.Port = (uint)Port;
            }

            connectionBuilder.ConnectionTimeout = (uint)Timeout;

            return InjectAdvancedSettings(connectionBuilder.ConnectionString);
        }

        /// <summary>
        /// Returns the affected-row count of the last non-blank statement, or -1 if none ran. For
        /// example, "A", a separator, whitespace, a separator, then "B" runs A and B and returns
        /// B's count.
        /// </summary>
        private int ExecuteScriptCore(string script, System.Data.IDbConnection dbConnection, System.Data.IDbTransaction dbTransaction)
        {
            var array = script.Split(Upgrader.UpgradeScriptSeparator, StringSplitOptions.RemoveEmptyEntries);
            int result = -1;
            using (MySqlCommand dbCommand = new MySqlCommand())
            {
                dbCommand.Connection = (MySqlConnection)dbConnection;
         
                if (dbTransaction != null)
                     dbCommand.Transaction = (MySqlTransaction)dbTransaction;

                foreach (var script2 in array)
                {
                    if (!string.IsNullOrWhiteSpace(script2))
                    {                        
                        dbCommand.CommandText = script2;

                        result = dbCommand.ExecuteNonQuery();
                    }
                }
            }
            
            return result;
        }

        internal override void DeleteConnectionsInTransaction(IEnumerable<Connection> connections, IDbTransaction dbTransaction)
        {
            // Deletion happens only inside a caller-supplied transaction; with a null transaction
            // nothing is deleted.
            if (dbTransaction == null)
                return;

            // Issues one parameterized DELETE per connection, keyed by its GUID, against the
            // prefixed connection table.
            foreach (var connection in connections)
                ExecuteNonQuery(
                  string.Format("delete C from {0}{1} C where C.ID = @CONNECTION_ID", SQLTablePrefix, TableConnection), dbTransaction,
                  new[] { CreateParameter("@CONNECTION_ID", GetGuidValue(connection.ID, null)) });

        }

        internal override string GetConnectionStringWithAppendDatabaseParameters(string connectionString, string database = null, int? connectionTimeout = null)
        {
            if (string.IsNullOrEmpty(connectionString))
                return connectionString;

            MySqlConnectionStringBuilder mySqlConnectionString = new MySqlConnectionStringBuilder(connectionString);

            // Pooling is always turned off in the returned string.
            mySqlConnectionString.Pooling = false;

            if (!string.IsNullOrEmpty(database))
            {
                mySqlConnectionString.Database = database;
            }

            if (connectionTimeout.HasValue)
            {
                // The timeout is raised to at least 30 and then multiplied by 1000. For example,
                // 10 becomes 30 and then 30000. The command timeout is given the same value.
                mySqlConnectionString.ConnectionTimeout = Convert.ToUInt32(Math.Max(connectionTimeout.Value, 30)) * 1000;
                mySqlConnectionString.DefaultCommandTimeout = mySqlConnectionString.ConnectionTimeout;
            }

            return mySqlConnectionString.ToString();
        }

        internal override string GetDatabaseVersionFormatString(int count = 1)
        {
            // DATABASEVERSION is matched case-insensitively through UPPER, while the other two
            // names must match exactly.
            return "(UPPER(colm_name) = 'DATABASEVERSION' OR colm_name = 'NoSyncActions' OR colm_name = 'NoSyncConnections')";
        }
    }
}
