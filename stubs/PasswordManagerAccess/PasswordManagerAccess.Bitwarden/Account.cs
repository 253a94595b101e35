// Stand-in for PasswordManagerAccess's Bitwarden account (the library is not on NuGet).
namespace PasswordManagerAccess.Bitwarden
{
    /// <summary>
    /// An entry of a Bitwarden vault.
    /// </summary>
    public class Account
    {
        public Account(string name)
        {
            this.Name = name;
        }

        public string Name { get; }
    }
}
