// Stand-in for PasswordManagerAccess's Zoho Vault second-factor code (the library is not on NuGet).
namespace PasswordManagerAccess.ZohoVault
{
    /// <summary>
    /// The second-factor code the user typed, or Cancel when none.
    /// </summary>
    public class Passcode
    {
        public static readonly Passcode Cancel = new Passcode(null, false);

        public Passcode(string code, bool rememberMe)
        {
            this.Code = code;
            this.RememberMe = rememberMe;
        }

        public string Code { get; }

        public bool RememberMe { get; }
    }
}
