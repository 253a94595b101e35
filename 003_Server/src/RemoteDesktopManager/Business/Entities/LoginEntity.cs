using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class LoginEntity
    {
        public int DatabaseVersion { get; set; }

        public string DebugInfo { get; set; }

        public string Message { get; set; }

        public Guid? NeedToChangePasswordID { get; set; }

        public ServerLoginResult Result { get; set; }

        public WebServerInfo ServerInfo { get; set; }

        public Guid TokenId { get; set; }

        public TwoFactorEntity TwoFactorEntity { get; set; }

        public UserEntity UserEntity { get; set; }
    }
}
