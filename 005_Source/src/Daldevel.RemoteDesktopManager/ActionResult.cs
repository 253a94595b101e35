namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The outcome of an action asked of the user.
    /// </summary>
    public enum ActionResult
    {
        OK = 0
    }
}
