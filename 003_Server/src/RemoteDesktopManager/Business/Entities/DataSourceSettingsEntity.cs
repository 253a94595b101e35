namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class DataSourceSettingsEntity
    {
        public bool AllowOfflineMode { get; set; }

        public string ConnectionCacheID { get; set; }

        public ConnectionInfoEntity[] Connections { get; set; }

        /// <summary>Whether the answer holds the entries (with their cache ID and version).</summary>
        public bool IncludeConnections { get; set; }

        public string IntelligentCacheID { get; set; }

        /// <summary>Whether the entries did not change since the cache the client named: it keeps its own.</summary>
        public bool IsConnectionCached { get; set; }

        public int OfflineModeExpiration { get; set; }

        public RepositoryEntity Repository { get; set; }

        public string RepositoryID { get; set; }

        public string Settings { get; set; }

        public byte[] Version { get; set; }
    }
}
