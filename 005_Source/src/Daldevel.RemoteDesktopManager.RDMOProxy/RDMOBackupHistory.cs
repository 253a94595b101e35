namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
    /// <summary>
    /// A backup of a data source kept by the online account.
    /// </summary>
    public class RDMOBackupHistory
    {
    }
}
