using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// The outcome of a login to a Remote Desktop Manager Server and the session it opened.
    /// </summary>
    public class RDMSLoginInfo
    {
        public RDMSLoginInfo()
        {
        }

        public RDMSLoginInfo(ServerLoginResult result)
        {
            this.Result = result;
        }

        public RDMSLoginInfo(string sessionKey, UserEntity user, WebServerInfo serverInfo, int databaseVersion)
        {
            this.SessionKey = sessionKey;
            this.User = user;
            this.ServerInfo = serverInfo;
            this.DatabaseVersion = databaseVersion;
        }

        public int DatabaseVersion { get; set; }

        public string DebugInfo { get; set; }

        public string ErrorMessage { get; set; }

        public Guid NeedToChangePasswordID { get; set; }

        public string[] ProfilerLogs { get; set; }

        public ServerLoginResult Result { get; set; }

        public DateTime? ServerExpiration { get; set; }

        public WebServerInfo ServerInfo { get; set; }

        public string ServerVersion { get; set; }

        public string SessionKey { get; set; }

        public TwoFactorEntity TwoFactorEntity { get; set; }

        public UserEntity User { get; set; }

        public UserLicenceTypeMode UserLicenseType { get; set; }
    }
}
