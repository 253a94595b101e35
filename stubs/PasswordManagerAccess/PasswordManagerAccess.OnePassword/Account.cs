// Stand-in for PasswordManagerAccess's 1Password account (the library is not on NuGet).
namespace PasswordManagerAccess.OnePassword
{
    /// <summary>
    /// An item of a 1Password vault.
    /// </summary>
    public class Account
    {
        public Account(string id, string name, string username, string password)
        {
            this.Id = id;
            this.Name = name;
            this.Username = username;
            this.Password = password;
        }

        public string Id { get; }

        public string Name { get; }

        public string Password { get; }

        public string Username { get; }
    }
}
