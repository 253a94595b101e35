namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class CacheValues
    {
        public string ConnectionCacheID { get; set; }

        public string IntelligentCacheID { get; set; }

        public byte[] Version { get; set; }
    }
}
