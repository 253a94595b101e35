namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
    /// <summary>
    /// A licence of the online account.
    /// </summary>
    public class RDMOUserLicense
    {
    }
}
