// Stand-in for the 1Password local keychain item of OnePasswordManagement (the library is not on NuGet).
namespace OnePasswordManagement
{
    /// <summary>
    /// An entry of a local 1Password keychain.
    /// </summary>
    public class KeychainItem
    {
    }
}
