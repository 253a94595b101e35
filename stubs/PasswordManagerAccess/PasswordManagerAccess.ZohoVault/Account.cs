// Stand-in for PasswordManagerAccess's Zoho Vault account (the library is not on NuGet).
namespace PasswordManagerAccess.ZohoVault
{
    /// <summary>
    /// An entry of a Zoho vault.
    /// </summary>
    public class Account
    {
        public Account(string id)
        {
            this.Id = id;
        }

        public string Id { get; }
    }
}
