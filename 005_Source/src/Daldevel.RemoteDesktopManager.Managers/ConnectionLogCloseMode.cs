namespace Daldevel.RemoteDesktopManager.Managers
{
    public enum ConnectionLogCloseMode
    {
        Unknown,
        External,
        ProcessObserver,
        eventSubmit
    }
}
