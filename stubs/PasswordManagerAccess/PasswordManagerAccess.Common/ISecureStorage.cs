// Stand-in for PasswordManagerAccess's secure storage contract (the library is not on NuGet).
namespace PasswordManagerAccess.Common
{
    /// <summary>
    /// Where a password manager client keeps what it must remember between logins (a device token, "remember me").
    /// </summary>
    public interface ISecureStorage
    {
        string LoadString(string name);

        void StoreString(string name, string value);
    }
}
