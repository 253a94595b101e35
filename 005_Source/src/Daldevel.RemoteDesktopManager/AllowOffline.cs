namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Whether an entry is available offline.
    /// </summary>
    public enum AllowOffline
    {
        Default = 0,
        Dynamic = 1,
        Disabled = 2
    }
}
