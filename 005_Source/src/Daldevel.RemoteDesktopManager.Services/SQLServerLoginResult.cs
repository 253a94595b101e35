namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Answer of IUIService.ShowSQLServerLogin.
    /// </summary>
    public class SQLServerLoginResult
    {
        public bool Cancel { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string Domain { get; set; }

        public bool RememberCredentials { get; set; }
    }
}
