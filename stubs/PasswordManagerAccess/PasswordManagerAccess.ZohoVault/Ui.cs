// Stand-in for PasswordManagerAccess's Zoho Vault user interaction (the library is not on NuGet).
namespace PasswordManagerAccess.ZohoVault
{
    /// <summary>
    /// What the client asks the user during a login.
    /// </summary>
    public abstract class Ui
    {
        public abstract Passcode ProvideGoogleAuthPasscode(int attempt);

        public abstract Passcode ProvideYubiKeyPasscode(int attempt);
    }
}
