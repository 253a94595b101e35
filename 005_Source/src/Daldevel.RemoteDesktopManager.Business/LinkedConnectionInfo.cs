namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An entry that refers to another one (for example through its credentials), and how.
    /// </summary>
    public class LinkedConnectionInfo
    {
        public LinkedConnectionInfo(Connection connection, LinkedConnectionInfoOrigin origin)
        {
            Connection = connection;
            Origin = origin;
        }

        public Connection Connection { get; }

        public LinkedConnectionInfoOrigin Origin { get; }
    }
}
