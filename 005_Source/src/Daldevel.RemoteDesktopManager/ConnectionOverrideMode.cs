namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Which settings of an entry an override replaces: none, the local ones, the ones of the user.
    /// </summary>
    public enum ConnectionOverrideMode
    {
        None = 0,
        LocalMode = 1,
        UserMode = 2
    }
}
