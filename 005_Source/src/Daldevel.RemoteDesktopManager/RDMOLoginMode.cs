namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Why the login window of the online data source is shown.
    /// </summary>
    public enum RDMOLoginMode
    {
        Login = 0,
        Offline = 1
    }
}
