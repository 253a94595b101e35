using System;
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class LoginEntity
    {
        public int DatabaseVersion { get; set; }

        public string DebugInfo { get; set; }

        public string Message { get; set; }

        public Guid NeedToChangePasswordID { get; set; }

        public string[] ProfilerLogs { get; set; }

        public ServerLoginResult Result { get; set; }

        public WebServerInfo ServerInfo { get; set; }

        /// <summary>The session the server opened for the login (its token); null when the login opened none.</summary>
        [JsonIgnore]
        public string SessionKey => TokenId == Guid.Empty ? null : TokenId.ToString();

        public Guid TokenId { get; set; }

        public TwoFactorEntity TwoFactorEntity { get; set; }

        public UserEntity UserEntity { get; set; }

        public UserLicenceTypeMode UserLicenceType { get; set; }
    }
}
