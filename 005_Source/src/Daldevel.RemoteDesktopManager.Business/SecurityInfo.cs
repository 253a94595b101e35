namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What is kept to check the user while offline: the user name and the hash of the password.
    /// </summary>
    public class SecurityInfo
    {
        public string OfflineHash { get; set; }

        public string OfflineUser { get; set; }
    }
}
