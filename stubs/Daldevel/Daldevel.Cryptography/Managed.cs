// Stand-in for the vendor's cryptography library (not available): encrypts and decrypts text with a binary key or a
// password, with the framework's AES-256 (CBC) and HMAC-SHA256.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Daldevel.Cryptography
{
    /// <summary>
    /// Encryption of text in managed code. An encrypted value is Base64 of
    /// algorithm (2 bytes) | salt (password only) | IV | cipher text | HMAC.
    /// </summary>
    public static class Managed
    {
        private const int IVSize = 16;
        private const int MacSize = 32;
        private const int SaltSize = 16;
        private const int PasswordIterations = 10000;

        public static string EncryptWithKeyAsString(string value, byte[] key, CipherVersion version)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(value ?? string.Empty), key, null, (int)version));
        }

        public static string DecryptWithKeyAsString(string value, byte[] key, int algorithmIdentifier)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            return Encoding.UTF8.GetString(Decrypt(value, key, null, algorithmIdentifier));
        }

        public static string EncryptWithPasswordAsString(string value, string password)
        {
            var salt = new byte[SaltSize];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }

            return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(value ?? string.Empty), DeriveKey(password, salt), salt, (int)CipherVersion.Latest));
        }

        public static string DecryptWithPasswordAsString(string value, string password)
        {
            return Encoding.UTF8.GetString(Decrypt(value, null, password ?? string.Empty, (int)CipherVersion.Latest));
        }

        private static byte[] Encrypt(byte[] data, byte[] key, byte[] salt, int algorithm)
        {
            if (algorithm != (int)CipherVersion.V1)
            {
                throw new DaldevelCryptoException("Unknown cipher version " + algorithm);
            }

            var saltLength = salt == null ? 0 : salt.Length;
            using (var aes = Aes.Create())
            {
                aes.Key = SubKey(key, 1);
                aes.GenerateIV();
                using (var encryptor = aes.CreateEncryptor())
                {
                    var cipher = encryptor.TransformFinalBlock(data, 0, data.Length);
                    var result = new byte[2 + saltLength + IVSize + cipher.Length + MacSize];
                    result[0] = (byte)(algorithm >> 8);
                    result[1] = (byte)algorithm;
                    if (saltLength > 0)
                    {
                        Buffer.BlockCopy(salt, 0, result, 2, saltLength);
                    }

                    Buffer.BlockCopy(aes.IV, 0, result, 2 + saltLength, IVSize);
                    Buffer.BlockCopy(cipher, 0, result, 2 + saltLength + IVSize, cipher.Length);
                    var mac = Mac(key, result, result.Length - MacSize);
                    Buffer.BlockCopy(mac, 0, result, result.Length - MacSize, MacSize);
                    return result;
                }
            }
        }

        private static byte[] Decrypt(string value, byte[] key, string password, int algorithm)
        {
            byte[] data;
            try
            {
                data = Convert.FromBase64String(value ?? string.Empty);
            }
            catch (FormatException e)
            {
                throw new DaldevelCryptoException("The value is not encrypted", e);
            }

            var saltLength = password == null ? 0 : SaltSize;
            if (data.Length < 2 + saltLength + IVSize + MacSize)
            {
                throw new DaldevelCryptoException("The value is not encrypted");
            }

            if (((data[0] << 8) | data[1]) != algorithm)
            {
                throw new DaldevelCryptoException("The value is not encrypted with algorithm " + algorithm);
            }

            if (password != null)
            {
                var salt = new byte[SaltSize];
                Buffer.BlockCopy(data, 2, salt, 0, SaltSize);
                key = DeriveKey(password, salt);
            }

            var mac = Mac(key, data, data.Length - MacSize);
            var diff = 0;
            for (var i = 0; i < MacSize; i++)
            {
                diff |= mac[i] ^ data[data.Length - MacSize + i];
            }

            if (diff != 0)
            {
                throw new DaldevelCryptoException("Wrong key or damaged value");
            }

            using (var aes = Aes.Create())
            {
                aes.Key = SubKey(key, 1);
                var iv = new byte[IVSize];
                Buffer.BlockCopy(data, 2 + saltLength, iv, 0, IVSize);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    var offset = 2 + saltLength + IVSize;
                    return decryptor.TransformFinalBlock(data, offset, data.Length - offset - MacSize);
                }
            }
        }

        private static byte[] DeriveKey(string password, byte[] salt)
        {
            using (var derive = new Rfc2898DeriveBytes(password ?? string.Empty, salt, PasswordIterations))
            {
                return derive.GetBytes(32);
            }
        }

        private static byte[] SubKey(byte[] key, byte purpose)
        {
            using (var sha = SHA256.Create())
            {
                var input = new byte[key.Length + 1];
                Buffer.BlockCopy(key, 0, input, 0, key.Length);
                input[key.Length] = purpose;
                return sha.ComputeHash(input);
            }
        }

        private static byte[] Mac(byte[] key, byte[] data, int count)
        {
            using (var hmac = new HMACSHA256(SubKey(key, 2)))
            {
                return hmac.ComputeHash(data, 0, count);
            }
        }
    }
}
