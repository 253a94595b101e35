namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// The values of an entry the server keeps in clear beside its encrypted data: enough to list an entry whose data
    /// was not sent again (intelligent cache).
    /// </summary>
    public class ConnectionMetaDataEntity
    {
        public ConnectionType ConnectionType { get; set; }

        public string Group { get; set; }

        public string Name { get; set; }
    }
}
