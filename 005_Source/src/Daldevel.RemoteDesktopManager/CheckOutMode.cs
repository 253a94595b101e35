namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How an entry is checked out.
    /// </summary>
    public enum CheckOutMode
    {
        Default = 0,
        Dynamic = 1,
        Multi = 2,
        Automatic = 3,
        Required = 4
    }
}
