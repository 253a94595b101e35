using System;
using System.Security.Cryptography;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Encrypts the data source contents with a binary key (AES-256 CBC, authenticated with HMAC-SHA256)
    /// and hashes the user passwords (PBKDF2).
    /// </summary>
    public static class AdvancedEncryptionManager
    {
        private const byte Version = 1;
        private const int IVSize = 16;
        private const int MacSize = 32;
        private const int SaltSize = 16;
        private const int SubkeySize = 32;
        private const int PasswordIterationCount = 1000;

        /// <summary>
        /// The key protecting the application secrets in the options (application password, tokens).
        /// Set by the application lock when the application password is entered or changed; null when there is none.
        /// </summary>
        public static byte[] Masterkey { get; set; }

        #region Encryption

        /// <summary>
        /// Encrypts the data with the key. Returns version | IV | cipher text | HMAC.
        /// </summary>
        public static byte[] AdvancedEncrypt(byte[] data, byte[] key)
        {
            if (data == null || key == null)
            {
                return null;
            }

            using (var aes = Aes.Create())
            {
                aes.Key = DeriveKey(key, 1);
                aes.GenerateIV();
                using (var encryptor = aes.CreateEncryptor())
                {
                    var cipher = encryptor.TransformFinalBlock(data, 0, data.Length);
                    var result = new byte[1 + IVSize + cipher.Length + MacSize];
                    result[0] = Version;
                    Buffer.BlockCopy(aes.IV, 0, result, 1, IVSize);
                    Buffer.BlockCopy(cipher, 0, result, 1 + IVSize, cipher.Length);
                    var mac = ComputeMac(key, result, result.Length - MacSize);
                    Buffer.BlockCopy(mac, 0, result, result.Length - MacSize, MacSize);
                    return result;
                }
            }
        }

        /// <summary>
        /// Encrypts the UTF-8 text with the key; the result is in Base64.
        /// </summary>
        public static string AdvancedEncrypt(string value, byte[] key)
        {
            if (value == null)
            {
                return null;
            }

            var encrypted = AdvancedEncrypt(Encoding.UTF8.GetBytes(value), key);
            return encrypted == null ? null : Convert.ToBase64String(encrypted);
        }

        /// <summary>
        /// Decrypts data encrypted by <see cref="AdvancedEncrypt(byte[], byte[])"/>.
        /// </summary>
        /// <returns>The clear data, or null when the key is wrong or the data was altered.</returns>
        public static byte[] AdvancedDecrypt(byte[] data, byte[] key)
        {
            if (data == null || key == null || data.Length < 1 + IVSize + MacSize || data[0] != Version)
            {
                return null;
            }

            var mac = ComputeMac(key, data, data.Length - MacSize);
            var diff = 0;
            for (var i = 0; i < MacSize; i++)
            {
                diff |= mac[i] ^ data[data.Length - MacSize + i];
            }

            if (diff != 0)
            {
                return null;
            }

            using (var aes = Aes.Create())
            {
                aes.Key = DeriveKey(key, 1);
                var iv = new byte[IVSize];
                Buffer.BlockCopy(data, 1, iv, 0, IVSize);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    return decryptor.TransformFinalBlock(data, 1 + IVSize, data.Length - 1 - IVSize - MacSize);
                }
            }
        }

        /// <summary>
        /// Decrypts a Base64 text encrypted by <see cref="AdvancedEncrypt(string, byte[])"/>.
        /// </summary>
        /// <returns>The clear text, or null when it cannot be decrypted.</returns>
        public static string AdvancedDecrypt(string value, byte[] key)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            byte[] data;
            try
            {
                data = Convert.FromBase64String(value);
            }
            catch (FormatException)
            {
                return null;
            }

            var decrypted = AdvancedDecrypt(data, key);
            return decrypted == null ? null : Encoding.UTF8.GetString(decrypted);
        }

        #endregion

        #region Passwords

        /// <summary>
        /// Hashes a password with PBKDF2 and a random salt. Returns Base64(0x00 | salt | subkey).
        /// </summary>
        public static string HashPassword(string password)
        {
            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }

            using (var deriveBytes = new Rfc2898DeriveBytes(password, SaltSize, PasswordIterationCount))
            {
                var result = new byte[1 + SaltSize + SubkeySize];
                Buffer.BlockCopy(deriveBytes.Salt, 0, result, 1, SaltSize);
                Buffer.BlockCopy(deriveBytes.GetBytes(SubkeySize), 0, result, 1 + SaltSize, SubkeySize);
                return Convert.ToBase64String(result);
            }
        }

        /// <summary>
        /// Verifies a password against a hash made by <see cref="HashPassword"/>.
        /// </summary>
        public static bool VerifyHashedPassword(string hashedPassword, string password)
        {
            if (string.IsNullOrEmpty(hashedPassword) || password == null)
            {
                return false;
            }

            byte[] hash;
            try
            {
                hash = Convert.FromBase64String(hashedPassword);
            }
            catch (FormatException)
            {
                return false;
            }

            if (hash.Length != 1 + SaltSize + SubkeySize || hash[0] != 0)
            {
                return false;
            }

            var salt = new byte[SaltSize];
            Buffer.BlockCopy(hash, 1, salt, 0, SaltSize);
            using (var deriveBytes = new Rfc2898DeriveBytes(password, salt, PasswordIterationCount))
            {
                var subkey = deriveBytes.GetBytes(SubkeySize);
                var diff = 0;
                for (var i = 0; i < SubkeySize; i++)
                {
                    diff |= subkey[i] ^ hash[1 + SaltSize + i];
                }

                return diff == 0;
            }
        }

        #endregion

        #region Private

        private static byte[] DeriveKey(byte[] key, byte purpose)
        {
            using (var sha = SHA256.Create())
            {
                var input = new byte[key.Length + 1];
                Buffer.BlockCopy(key, 0, input, 0, key.Length);
                input[key.Length] = purpose;
                return sha.ComputeHash(input);
            }
        }

        private static byte[] ComputeMac(byte[] key, byte[] data, int count)
        {
            using (var hmac = new HMACSHA256(DeriveKey(key, 2)))
            {
                return hmac.ComputeHash(data, 0, count);
            }
        }

        #endregion
    }
}
