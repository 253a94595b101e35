using System;
using System.Data;
using System.IO;
using System.Security;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Mono.Data.Sqlite;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Works on a SQLite database file through its connection string: its password (which needs a SQLite build that
    /// encrypts) and the scripts run on it.
    /// </summary>
    public static class SQLiteHelper
    {
        /// <summary>
        /// Whether the database file of the connection string already holds data.
        /// </summary>
        public static bool DatabaseExists(string database, string connectionString)
        {
            string path = new SqliteConnectionStringBuilder(connectionString).DataSource;
            if (string.IsNullOrEmpty(path))
            {
                path = database;
            }

            return !string.IsNullOrEmpty(path) && File.Exists(path) && new FileInfo(path).Length > 0;
        }

        /// <summary>
        /// Encrypts a new database file with the password its connection string holds.
        /// </summary>
        public static void SetPassword(string connectionString)
        {
            var builder = new SqliteConnectionStringBuilder(connectionString);
            string password = builder.Password;
            if (string.IsNullOrEmpty(password))
            {
                return;
            }

            builder.Password = null;
            using (var connection = new SqliteConnection(builder.ConnectionString))
            {
                connection.Open();
                connection.ChangePassword(password);
            }
        }

        /// <summary>
        /// Changes the password of the database (the connection string holds the current one); an empty password
        /// decrypts it. Tells the user when it fails.
        /// </summary>
        public static bool ChangePassword(string connectionString, SecureString newPassword)
        {
            try
            {
                string password = StringUtils.FromSecureString(newPassword);
                using (var connection = new SqliteConnection(connectionString))
                {
                    connection.Open();
                    connection.ChangePassword(string.IsNullOrEmpty(password) ? null : password);
                }

                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogError(ex);
                UIService.ShowErrorMessage(MsgResources.TheDatabasePasswordIsInvalid + Environment.NewLine + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Runs a script (one or more statements) in a transaction and returns the number of rows it changed.
        /// </summary>
        /// <param name="logBackup">Whether the script is written in the log.</param>
        public static int ExecuteNonQuery(string connectionString, string sql, bool logBackup = true)
        {
            if (logBackup)
            {
                LogManager.LogDebug("SQL: " + sql, DebugLevel.Debug, false);
            }

            using (var connection = new SqliteConnection(connectionString))
            {
                connection.Open();
                using (IDbTransaction transaction = connection.BeginTransaction())
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.Transaction = transaction;
                    command.CommandText = sql;
                    int count = command.ExecuteNonQuery();
                    transaction.Commit();
                    return count;
                }
            }
        }
    }
}
