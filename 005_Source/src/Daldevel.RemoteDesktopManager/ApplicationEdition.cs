namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The edition of the application a licence is for.
    /// </summary>
    public enum ApplicationEdition
    {
    }
}
