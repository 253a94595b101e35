namespace Daldevel.RemoteDesktopManager.UserInterface
{
    /// <summary>
    /// What the wait dialog shows while an entry opens.
    /// </summary>
    public enum WaitProgressMode
    {
        ConnectionState = 0
    }
}
