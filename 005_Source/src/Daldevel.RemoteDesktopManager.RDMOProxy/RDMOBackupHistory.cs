namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
    /// <summary>
    /// A backup of a data source kept by the online account.
    /// </summary>
    public class RDMOBackupHistory
    {
        /// <summary>The number of the backup, by which it is restored.</summary>
        public int ID { get; set; }
    }
}
