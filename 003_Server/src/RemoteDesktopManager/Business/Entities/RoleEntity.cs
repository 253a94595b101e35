namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class RoleEntity
    {
        public string[] Groups { get; set; }

        public UserAccountEntity UserAccount { get; set; }

        public UserSecurityEntity UserSecurity { get; set; }
    }
}
