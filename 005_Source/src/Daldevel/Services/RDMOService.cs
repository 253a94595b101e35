/*
 * Wraps the RDMOManager type behind IRDMOService for login, backup, backup history and restore,
 * forwarding each call and holding no state. WebProxy returns the manager's client.
 * CreateCloudClient builds a fresh client on every call, so the two are separate objects.
 */
using Daldevel.RemoteDesktopManager.Common;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.RDMOProxy;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;

using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class RDMOService : IRDMOService
    {
        public string ServiceName => k.a(10378);

        public bool IsLogged
        {
            get { return RDMOManager.IsLogged; }
        }

        public IRDMOClient WebProxy
        {
            get { return RDMOManager.WebProxy; }
        }

        public bool DisableGoOfflineFromLucidLogin
        {
            get { return RDMOManager.DisableGoOfflineFromLucidLogin; }
            // The setter writes straight to the manager, so every other reader of the flag sees
            // the change, not just this instance.
            set { RDMOManager.DisableGoOfflineFromLucidLogin = value; }
        }

        public IRDMOClient CreateCloudClient()
        {
            // A new wrapper and client pair is made on each call. Nothing here stores or disposes
            // them, so the caller owns the returned client.
            var cloudManagerWrapper = new RDMOManager.CloudManagerWrapper();

            return new RDMOWebApiClient(cloudManagerWrapper);
        }

        public RDMOSaveBackupResult Backup(BaseConnectionDataSource dataSource, string connections, int entryCount, int itemCount, bool manualBackup)
        {
            return RDMOManager.Backup(dataSource, connections, entryCount, itemCount, manualBackup);
        }

        public RDMOBackupHistory[] GetBackupHistory(string dataSourceName)
        {
            return RDMOManager.GetBackupHistory(dataSourceName);
        }

        public void Login(bool forcePromptLucid, bool isFirstLogin)
        {
            RDMOManager.Login(forcePromptLucid, isFirstLogin);
        }

        public Connection[] Restore(string dataSourceName, int historyId)
        {
            return RDMOManager.Restore(dataSourceName, historyId);
        }
    }
}
