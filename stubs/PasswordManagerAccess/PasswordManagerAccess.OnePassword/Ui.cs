// Stand-in for PasswordManagerAccess's 1Password user interaction (the library is not on NuGet).
namespace PasswordManagerAccess.OnePassword
{
    /// <summary>
    /// What the client asks the user during a login.
    /// </summary>
    public abstract class Ui
    {
        public abstract Passcode ProvideGoogleAuthPasscode();
    }
}
