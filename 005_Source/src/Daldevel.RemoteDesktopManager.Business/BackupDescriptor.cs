using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A kind of backup of the entries of a data source (<see cref="BaseConnectionDataSource.BackupConnectionType"/>):
    /// where the backups go and how one is restored.
    /// </summary>
    public abstract class BackupDescriptor
    {
        public abstract BackupConnectionType BackupConnectionType { get; }

        public virtual string DestinationName => string.Empty;

        public virtual bool IsConfigured => false;

        public virtual bool IsConnected => IsConfigured;

        public virtual bool IsExpired => false;

        public virtual bool IsSupported => true;

        public virtual bool EnsureReady()
        {
            return IsConfigured;
        }

        /// <summary>Saves a backup of the entries (serialized as a .rdm file holds them); false when it failed.</summary>
        public abstract bool Backup(BaseConnectionDataSource dataSource, string serializedConnections, int entryCount, int count, bool isMerged);

        /// <summary>The entries of a backup; null when it cannot be restored.</summary>
        public abstract Connection[] Restore(string historyId, string dataSourceName);
    }
}
