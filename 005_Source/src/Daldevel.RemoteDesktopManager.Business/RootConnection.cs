namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of the root entry of a data source.
    /// </summary>
    public class RootConnection
    {
        /// <summary>
        /// The last data migration applied to the entries of the data source.
        /// </summary>
        public int DataVersion { get; set; }
    }
}
