/*
 * Provides the shared SQL Server defaults and helpers for database-backed connection data sources;
 * subclasses can override the virtual factories for connections, adapters and parameters.
 * HasSecurityChanged decides whether cached security data must be reloaded by comparing a held
 * cache ID, seeded from the offline engine if needed, against the value GetConnectionCacheID
 * reads. Progress and confirmation helpers hand off to Kernel.UIService. ResolveIp resolves a host
 * once and then reuses that result.
 */
#region

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Dropbox.Api;
using Dropbox.Api.Files;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net.Sockets;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business.DataSources;

#endregion

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// base source for any database connection data source (SQL, SLQ CE, MySQL, SQLite...)
    /// </summary>
    public abstract partial class DatabaseConnectionDataSource : BaseConnectionDataSource, IDatabaseUpdater
    {
        #region Methods

        public bool IsControlKeyPressed
        {
            get { return false; }
        }

        /// <summary>
        /// A null or empty string yields null rather than an exception; any other string gets a
        /// SqlConnection.
        /// </summary>
        public virtual IDbConnection CreateDbConnection(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
                return null;
            return new SqlConnection(connectionString);
        }

        public bool DatabaseBreakingChangeScriptsPrompt()
        {
			return false;
        }

        /// <summary>
        /// Returns true in these cases: there is no cache ID and the offline cache is missing, has
        /// an empty GUID or is expired; the cache ID differs from the one read now; or the offline
        /// user differs from ConnectionUserName.
        /// </summary>
        public override bool HasSecurityChanged()
        {
            // Seeding from a valid offline cache lets the comparison below run instead of forcing
            // a reload.
            if (string.IsNullOrEmpty(ConnectionCacheID))
            {
                if (OfflineEngine == null)
                    return true;

                if (OfflineEngine.CacheID == Guid.Empty)
                    return true;

                if (OfflineEngine.IsExpired)
                    return true;

                ConnectionCacheID = OfflineEngine.CacheID.ToString();
                ConnectionCacheVersion = OfflineEngine.Version;
            }

            if (string.IsNullOrEmpty(ConnectionCacheID))
                return true;

            string cacheIDObject;

            try
            {
                cacheIDObject = GetConnectionCacheID();
            }
            catch (SocketException exception)
            {
                // The socket failure becomes UserCancelConnectionException when LogSilentError
                // returns true, and TryGoOfflineException otherwise.
                if (LogManager.LogSilentError(exception))
                {
                    throw new UserCancelConnectionException(exception.Message);
                }
                else
                {
                    throw new TryGoOfflineException(exception.Message);
                }
            }

            // The comparison ignores case, so IDs differing only in letter case count as
            // unchanged.
            if (!StringUtils.AreCaseInsensitiveEquals(ConnectionCacheID, cacheIDObject))
            {
                return true;
            }

            if (OfflineEngine != null)
            {
                var securityObject = OfflineEngine.SecurityInfoObject;

                // A null security object skips the user check entirely.
                if (securityObject != null && !StringUtils.AreCaseInsensitiveEquals(ConnectionUserName, securityObject.OfflineUser))
                {
                    return true;
                }
            }

            return false;
        }

        public void HideWaitProgress()
        {
            Kernel.UIService.HideWaitProgress();
        }

        public void ShowWaitProgress(bool silent)
        {
            // When silent is true the initializing message is shown, otherwise the
            // upgrading-database message.
            Kernel.UIService.ShowWaitProgress(silent ? MsgResources.InitializingDataSource : MsgResources.UpgradingDatabase);
        }

        public bool UpgradeConfirmationPrompt()
        {
            var flag = false;
            // The user's answer is kept in AllowNonUpgradedDataSource rather than returned.
            AllowNonUpgradedDataSource = Kernel.UIService.ShowConfirmationMessage(MsgResources.DatabaseUpgradeRequiredDesktopVersionRequiredContinue, false, MessageBoxIcon.Exclamation);
            return flag;
        }

        protected virtual IDbDataAdapter CreateDbDataAdapter(IDbCommand dbCommand)
        {
            var adapter = new SqlDataAdapter();

            ((IDbDataAdapter)adapter).SelectCommand = dbCommand;

            return adapter;
        }

        protected virtual IDbDataParameter CreateParameter()
        {
            return new SqlParameter();
        }

        #endregion

        #region methods

        /// <summary>
        /// Empty input logs and returns null. Otherwise the first result is cached in
        /// resolvedHostIP, and later calls return it whatever hostname they pass. If resolution
        /// gives null, the hostname itself is cached.
        /// </summary>
        protected string ResolveIp(string hostname)
        {
            if(string.IsNullOrEmpty(hostname))
            {
                Kernel.LogService.LogSilentError("ResolveIP was null or empty");
                return null;
            }

            if (resolvedHostIP == null)
            {
                this.resolvedHostIP = Kernel.PingService.ResolveHostIP(hostname) ?? hostname;
            }
            return resolvedHostIP;
        }      

        #endregion
    }
}
