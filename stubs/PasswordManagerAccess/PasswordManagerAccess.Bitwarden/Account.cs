// Stand-in for PasswordManagerAccess's Bitwarden account (the library is not on NuGet).
namespace PasswordManagerAccess.Bitwarden
{
    /// <summary>
    /// An entry of a Bitwarden vault.
    /// </summary>
    public class Account
    {
        public Account(string name, string username, string password)
        {
            this.Name = name;
            this.Username = username;
            this.Password = password;
        }

        public string Name { get; }

        public string Password { get; }

        public string Username { get; }
    }
}
