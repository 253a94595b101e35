// Stand-in for PasswordManagerAccess's 1Password second-factor code (the library is not on NuGet).
namespace PasswordManagerAccess.OnePassword
{
    /// <summary>
    /// The second-factor code the user typed (IUIService.ShowOnePasswordTwoFactorLogin).
    /// </summary>
    public class Passcode
    {
    }
}
