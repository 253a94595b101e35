namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
    /// <summary>
    /// A template a custom installer is made from.
    /// </summary>
    public class RDMOCustomInstallerTemplate
    {
    }
}
