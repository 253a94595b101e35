namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How the main window shows at startup.
    /// </summary>
    public enum StartupFormState
    {
        Normal = 0,
        Minimized = 1
    }
}
