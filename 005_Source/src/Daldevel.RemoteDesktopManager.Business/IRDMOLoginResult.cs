namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What the user answered in the online account login dialog.
    /// </summary>
    public interface IRDMOLoginResult
    {
        bool AutomaticSignIn { get; }

        bool Canceled { get; }

        string Email { get; }

        string Password { get; }
    }
}
