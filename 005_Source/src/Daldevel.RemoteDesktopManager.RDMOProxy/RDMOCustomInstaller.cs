namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
    /// <summary>
    /// A custom installer kept by the online account.
    /// </summary>
    public class RDMOCustomInstaller
    {
    }
}
