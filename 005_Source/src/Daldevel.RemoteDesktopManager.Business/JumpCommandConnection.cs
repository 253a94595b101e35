namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The runtime state of a session opened through a jump host: the jump entry and its data source.
    /// </summary>
    public class JumpCommandConnection
    {
        public Connection ParentConnection { get; set; }

        public string DataSourceID { get; set; }
    }
}
