// Stand-in for PasswordManagerAccess's storage that keeps nothing (the library is not on NuGet).
namespace PasswordManagerAccess.Common
{
    /// <summary>
    /// A storage that remembers nothing: every load finds no value.
    /// </summary>
    public class NullStorage : ISecureStorage
    {
        public string LoadString(string name)
        {
            return null;
        }

        public void StoreString(string name, string value)
        {
        }
    }
}
