namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What the user answered in the SQLite password dialog.
    /// </summary>
    public interface ISQLiteLoginResult
    {
        bool Cancel { get; }

        string Password { get; }
    }
}
