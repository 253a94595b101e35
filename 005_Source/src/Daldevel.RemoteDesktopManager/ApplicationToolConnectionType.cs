namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The kind of an application tool entry.
    /// </summary>
    public enum ApplicationToolConnectionType
    {
        None = 0
    }
}
