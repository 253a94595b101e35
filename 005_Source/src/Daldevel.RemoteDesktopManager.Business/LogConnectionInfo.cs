namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An audit log entry about one entry (connection).
    /// </summary>
    public class LogConnectionInfo : LogAuditInfo
    {
        public Connection Connection { get; set; }
    }
}
