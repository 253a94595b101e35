namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What the user answered in the user credentials dialog.
    /// </summary>
    public interface IUserLoginResult
    {
        bool Cancel { get; }

        string Domain { get; }

        string Password { get; }

        string UserName { get; }
    }
}
