namespace Daldevel.RemoteDesktopManager
{
    public enum ExecuteActionLogMode
    {
        Default = 0,
        MumError = 1,
        None = 2,
        NoLog = None,
        No = None,
        LogNoWarningIfNoSuchMethod = 3
    }
}
