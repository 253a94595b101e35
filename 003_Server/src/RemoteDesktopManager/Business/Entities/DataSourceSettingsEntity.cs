namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class DataSourceSettingsEntity
    {
        public string ConnectionCacheID { get; set; }

        public ConnectionInfoEntity[] Connections { get; set; }

        public string IntelligentCacheID { get; set; }

        public string Settings { get; set; }
    }
}
