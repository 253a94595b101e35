using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// No backup is configured for the data source.
    /// </summary>
    public class NoBackupDescriptor : BackupDescriptor
    {
        public override BackupConnectionType BackupConnectionType => BackupConnectionType.Undefined;

        public override bool Backup(BaseConnectionDataSource dataSource, string serializedConnections, int entryCount, int count, bool isMerged)
        {
            return false;
        }

        public override Connection[] Restore(string historyId, string dataSourceName)
        {
            return null;
        }
    }
}
