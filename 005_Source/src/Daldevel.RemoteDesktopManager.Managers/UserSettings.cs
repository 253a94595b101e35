namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The settings the user's views keep between sessions.
    /// </summary>
    public static class UserSettings
    {
        public static ConnectionTreeSettings ConnectionTree { get; } = new ConnectionTreeSettings();
    }
}
