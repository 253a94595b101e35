namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The fields a row of the connection history records the change of.
    /// </summary>
    public static class ConnectionHistory
    {
        /// <summary>
        /// The data of the entry (its serialized content).
        /// </summary>
        public const string Data = "Data";
    }
}
