namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The entry a remote command is run for.
    /// </summary>
    public class ConnectionContext
    {
        public Connection Connection { get; set; }
    }
}
