namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A message a quick script of a session tool writes.
    /// </summary>
    public class QuickScriptMessage
    {
    }
}
