// Stand-in for the vendor's cryptography library (not available): the cipher versions the application asks for.
namespace Daldevel.Cryptography
{
    /// <summary>
    /// The cipher a value is encrypted with. The number is written at the head of every encrypted value and is the
    /// algorithm identifier decryption is asked for.
    /// </summary>
    public enum CipherVersion
    {
        /// <summary>
        /// AES-256 in CBC mode, authenticated with HMAC-SHA256.
        /// </summary>
        V1 = 800,
        CBC_256 = V1,
        Latest = V1
    }
}
