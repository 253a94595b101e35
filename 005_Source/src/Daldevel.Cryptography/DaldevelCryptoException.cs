using System;

namespace Daldevel.Cryptography
{
    /// <summary>
    /// A value could not be encrypted or decrypted (wrong key, damaged data).
    /// </summary>
    public class DaldevelCryptoException : Exception
    {
        public DaldevelCryptoException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
