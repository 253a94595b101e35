namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What the offline copy of a data source keeps to let the last user log in while offline: the user name and the
    /// hash of the password.
    /// </summary>
    public abstract class BaseOfflineEngine
    {
        public string OfflineHash { get; set; }

        public string OfflineUserName { get; set; }

        /// <summary>
        /// The user and the hash kept, null when none is kept.
        /// </summary>
        public SecurityInfo SecurityInfoObject
        {
            get
            {
                if (string.IsNullOrEmpty(OfflineHash) && string.IsNullOrEmpty(OfflineUserName))
                {
                    return null;
                }

                return new SecurityInfo { OfflineHash = OfflineHash, OfflineUser = OfflineUserName };
            }
        }
    }
}
