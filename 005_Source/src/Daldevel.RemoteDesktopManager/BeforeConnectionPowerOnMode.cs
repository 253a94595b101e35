namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// What is done to power on the host before an entry is opened.
    /// </summary>
    public enum BeforeConnectionPowerOnMode
    {
        None = 0,
        WakeOnLAN = 1
    }
}
