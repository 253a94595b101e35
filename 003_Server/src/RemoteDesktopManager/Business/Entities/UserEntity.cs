namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class UserEntity
    {
        public string[] Groups { get; set; }

        public bool SendEmailInvite { get; set; }

        public UserAccountEntity UserAccount { get; set; }

        public UserSecurityEntity UserSecurity { get; set; }
    }
}
