using System;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The state of the offline copy of a data source, saved beside it (<see cref="Managers.OfflineManager"/>): the
    /// stamp and version of the cached entries, when they were saved and for how long they may be used, the user and
    /// the server information of the last online session.
    /// </summary>
    public class OfflineEngine : BaseOfflineEngine
    {
        public Guid CacheID { get; set; }

        public byte[] Version { get; set; }

        public DateTime SavedOn { get; set; }

        /// <summary>
        /// Days the offline copy may be used after it was saved; 0 for no limit.
        /// </summary>
        public int ExpirationDays { get; set; }

        public bool IsExpired
        {
            get { return ExpirationDays > 0 && SavedOn.AddDays(ExpirationDays) < DateTime.Now; }
        }

        public UserEntity User { get; set; }

        public DataSourceInfoEntity DataSourceInfo { get; set; }

        public WebServerInfo WebServerInfo { get; set; }
    }
}
