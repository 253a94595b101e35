namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// The profile of a user (names, phones, culture) beside its account and security.
    /// </summary>
    public partial class UserEntity
    {
        public UserEntity()
        {
        }

        public UserEntity(UserAccountEntity userAccount, UserSecurityEntity userSecurity, UserProfileEntity userProfile)
        {
            UserAccount = userAccount;
            UserSecurity = userSecurity;
            UserProfile = userProfile;
        }

        public UserProfileEntity UserProfile { get; set; }
    }
}
