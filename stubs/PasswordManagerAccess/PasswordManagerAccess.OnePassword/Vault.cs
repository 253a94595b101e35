// Stand-in for PasswordManagerAccess's 1Password vault (the library is not on NuGet).
namespace PasswordManagerAccess.OnePassword
{
    /// <summary>
    /// A 1Password vault opened by Client.OpenAllVaults.
    /// </summary>
    public class Vault
    {
        public Vault(string name, Account[] accounts)
        {
            this.Name = name;
            this.Accounts = accounts;
        }

        public Account[] Accounts { get; }

        public string Name { get; }
    }
}
