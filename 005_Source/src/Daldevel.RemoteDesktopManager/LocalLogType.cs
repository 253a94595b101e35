namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The kind of a line of the local application log (the options filter the log on these kinds).
    /// </summary>
    public enum LocalLogType
    {
        Info = 0,
        Message = 1,
        Error = 2,
        ErrorSilent = 3,
        FatalError = 4
    }
}
