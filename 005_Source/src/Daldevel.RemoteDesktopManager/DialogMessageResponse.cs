namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The answer to a yes/no question asked of the user.
    /// </summary>
    public enum DialogMessageResponse
    {
        Yes = 0,
        No = 1
    }
}
