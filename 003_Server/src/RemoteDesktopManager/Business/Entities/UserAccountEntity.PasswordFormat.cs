namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// How the password of the account is hashed.
    /// </summary>
    public partial class UserAccountEntity
    {
        public UserEntityPasswordFormat PasswordFormat { get; set; }
    }
}
