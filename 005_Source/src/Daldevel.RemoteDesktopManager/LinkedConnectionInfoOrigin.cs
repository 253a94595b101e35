namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How an entry refers to another one.
    /// </summary>
    public enum LinkedConnectionInfoOrigin
    {
        Unknown = 0,
        OverrideCredentials = 1,
        Tools = 2
    }
}
