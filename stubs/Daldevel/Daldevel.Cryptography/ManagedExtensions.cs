// Stand-in for the vendor's cryptography library (not available): the text encryption of Managed, called on the
// text itself, with the latest cipher.
namespace Daldevel.Cryptography
{
    public static class ManagedExtensions
    {
        public static string DecryptWithKeyAsString(this string value, byte[] key)
        {
            return Managed.DecryptWithKeyAsString(value, key, (int)CipherVersion.Latest);
        }

        public static string EncryptWithKeyAsString(this string value, byte[] key)
        {
            return Managed.EncryptWithKeyAsString(value, key, CipherVersion.Latest);
        }
    }
}
