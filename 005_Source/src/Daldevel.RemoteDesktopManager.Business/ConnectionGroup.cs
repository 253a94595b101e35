namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A folder entry (<see cref="ConnectionType.Group"/>) whose content is protected: opening it asks for the
    /// credentials of the data source again.
    /// </summary>
    public class ConnectionGroup : Connection
    {
        public bool SecureGroup { get; set; }
    }
}
