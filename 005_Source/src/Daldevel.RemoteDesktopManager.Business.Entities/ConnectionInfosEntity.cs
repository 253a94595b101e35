namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// The entries of an online data source and the cache version they are at.
    /// </summary>
    public class ConnectionInfosEntity
    {
        public ConnectionInfoEntity[] Connections { get; set; }

        public byte[] Version { get; set; }
    }
}
