using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Daldevel.Utils
{
    public static class EncryptionUtils
    {
        // AES (CBC, PKCS7) with a random IV written before the cipher text.
        public static byte[] AesWithIVDecrypt(byte[] cipherData, byte[] key)
        {
            using (var aes = Aes.Create())
            {
                var iv = new byte[aes.BlockSize / 8];
                System.Array.Copy(cipherData, iv, iv.Length);

                using (var decryptor = aes.CreateDecryptor(key, iv))
                {
                    return decryptor.TransformFinalBlock(cipherData, iv.Length, cipherData.Length - iv.Length);
                }
            }
        }

        // A text encrypted with a pass phrase (AES key derived with PBKDF2), in base 64.
        public static string Encrypt(string plainText, string passPhrase)
        {
            if (plainText == null)
                return null;

            return Convert.ToBase64String(AesWithIVEncrypt(Encoding.UTF8.GetBytes(plainText), DeriveKey(passPhrase)));
        }

        /// <summary>
        /// Encrypts as GibberishAES (and OpenSSL "enc -aes-256-cbc -md md5") do, so a web page can decrypt it:
        /// base 64 of "Salted__", an 8-byte salt and the AES-256-CBC cipher text, key and IV derived from the
        /// password and salt with MD5 (EVP_BytesToKey).
        /// </summary>
        public static string GibberishAesEncrypt(string plainText, string password)
        {
            if (plainText == null)
                return null;

            var salt = new byte[8];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }

            var passwordData = Encoding.UTF8.GetBytes(password ?? string.Empty);
            var keyAndIV = new byte[48];
            var block = new byte[0];
            using (var md5 = MD5.Create())
            {
                for (int offset = 0; offset < keyAndIV.Length; offset += block.Length)
                {
                    var input = new byte[block.Length + passwordData.Length + salt.Length];
                    Buffer.BlockCopy(block, 0, input, 0, block.Length);
                    Buffer.BlockCopy(passwordData, 0, input, block.Length, passwordData.Length);
                    Buffer.BlockCopy(salt, 0, input, block.Length + passwordData.Length, salt.Length);
                    block = md5.ComputeHash(input);
                    Buffer.BlockCopy(block, 0, keyAndIV, offset, Math.Min(block.Length, keyAndIV.Length - offset));
                }
            }

            var key = new byte[32];
            var iv = new byte[16];
            Buffer.BlockCopy(keyAndIV, 0, key, 0, 32);
            Buffer.BlockCopy(keyAndIV, 32, iv, 0, 16);

            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                using (var encryptor = aes.CreateEncryptor(key, iv))
                {
                    var data = Encoding.UTF8.GetBytes(plainText);
                    var cipher = encryptor.TransformFinalBlock(data, 0, data.Length);
                    var result = new byte[16 + cipher.Length];
                    Buffer.BlockCopy(Encoding.ASCII.GetBytes("Salted__"), 0, result, 0, 8);
                    Buffer.BlockCopy(salt, 0, result, 8, 8);
                    Buffer.BlockCopy(cipher, 0, result, 16, cipher.Length);
                    return Convert.ToBase64String(result);
                }
            }
        }

        public static string Decrypt(string cipherText, string passPhrase)
        {
            if (cipherText == null)
                return null;

            return Encoding.UTF8.GetString(AesWithIVDecrypt(Convert.FromBase64String(cipherText), DeriveKey(passPhrase)));
        }

        // A random salt, in base 64.
        public static string GenerateSalt()
        {
            var salt = new byte[16];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }

            return Convert.ToBase64String(salt);
        }

        // The hash (MD5, SHA256, ...) of the salt followed by the password, in base 64.
        public static string HashPassword(string password, string salt, string hashAlgorithmName)
        {
            using (var algorithm = HashAlgorithm.Create(hashAlgorithmName))
            {
                return Convert.ToBase64String(algorithm.ComputeHash(Encoding.UTF8.GetBytes((salt ?? string.Empty) + (password ?? string.Empty))));
            }
        }

        private static byte[] DeriveKey(string passPhrase)
        {
            using (var derive = new Rfc2898DeriveBytes(passPhrase ?? string.Empty, Encoding.UTF8.GetBytes("Daldevel.EncryptionUtils"), 1000))
            {
                return derive.GetBytes(32);
            }
        }

        public static byte[] AesWithIVEncrypt(byte[] plainData, byte[] key)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                aes.GenerateIV();

                using (var stream = new MemoryStream())
                {
                    stream.Write(aes.IV, 0, aes.IV.Length);
                    using (var encryptor = aes.CreateEncryptor())
                    {
                        var cipher = encryptor.TransformFinalBlock(plainData, 0, plainData.Length);
                        stream.Write(cipher, 0, cipher.Length);
                    }

                    return stream.ToArray();
                }
            }
        }

        /// <summary>The MD5 hash of the text (UTF-8), as hexadecimal.</summary>
        public static string CreateMD5Hash(string value)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(value ?? string.Empty));
                return System.BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }

        /// <summary>The SHA-256 hash of the text (UTF-8), as hexadecimal.</summary>
        public static string CreateSHAHash(string value)
        {
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(value ?? string.Empty));
                return System.BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }
    }
}
