using System;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Backups kept by the vendor's online service under the online backup name of the data source; they need a signed
    /// in account with a running subscription.
    /// </summary>
    public class OnlineBackupDescriptor : BackupDescriptor
    {
        private bool isExpired;

        public override BackupConnectionType BackupConnectionType => BackupConnectionType.OnlineBackup;

        public override string DestinationName => DataSourceManager.DataSource == null ? string.Empty : DataSourceManager.DataSource.OnlineBackupDataSourceName;

        public override bool IsConfigured => !string.IsNullOrEmpty(DestinationName);

        public override bool IsConnected => RDMOManager.IsLogged;

        public override bool IsExpired => isExpired;

        public override bool EnsureReady()
        {
            return IsConfigured && (RDMOManager.IsLogged || RDMOManager.Login(false));
        }

        public override bool Backup(BaseConnectionDataSource dataSource, string serializedConnections, int entryCount, int count, bool isMerged)
        {
            var result = RDMOManager.Backup(dataSource, serializedConnections, entryCount, count, isMerged);
            isExpired = result == RDMOSaveBackupResult.Expired;
            return result == RDMOSaveBackupResult.Success;
        }

        public override Connection[] Restore(string historyId, string dataSourceName)
        {
            int id;
            if (!int.TryParse(historyId, out id))
            {
                return null;
            }

            return RDMOManager.Restore(string.IsNullOrEmpty(dataSourceName) ? DestinationName : dataSourceName, id);
        }
    }
}
