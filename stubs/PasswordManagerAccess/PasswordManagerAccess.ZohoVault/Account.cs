// Stand-in for PasswordManagerAccess's Zoho Vault account (the library is not on NuGet).
namespace PasswordManagerAccess.ZohoVault
{
    /// <summary>
    /// An entry of a Zoho vault.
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
