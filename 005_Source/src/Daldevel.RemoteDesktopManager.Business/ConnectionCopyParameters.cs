namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Options of <see cref="Connection.Copy(ConnectionCopyParameters)"/>.
    /// </summary>
    public class ConnectionCopyParameters
    {
        /// <summary>
        /// True to copy the entry without its folder(s).
        /// </summary>
        public bool ResetGroupName { get; set; }
    }
}
