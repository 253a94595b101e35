namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What the user answered in the server login dialog.
    /// </summary>
    public interface IRDMSLoginResult
    {
        bool Canceled { get; }

        bool GoOffline { get; }

        string Password { get; }

        string UserName { get; }
    }
}
