using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Encrypts and decrypts the secrets the application stores (passwords, options, offline files) with a pass phrase,
    /// and computes the hashes it compares.
    /// AES-256 (CBC) with a key derived from the pass phrase and a salt (PBKDF2); the random IV is stored in front of the cipher text.
    /// </summary>
    public static class EncryptionManager
    {
        private const int IterationCount = 1000;
        private const int IVSize = 16;
        private const string EncryptedFilePassPhrase = "RemoteDesktopManager.EncryptedFile";

        /// <summary>
        /// The salt used when the caller gives none.
        /// </summary>
        private static readonly byte[] BasicSalt = Encoding.UTF8.GetBytes("Daldevel.RemoteDesktopManager.Basic");

        #region Hashes

        /// <summary>
        /// Returns the MD5 of the UTF-8 text, as lower case hexadecimal.
        /// </summary>
        public static string CalculateMD5(string value)
        {
            return CalculateMD5(Encoding.UTF8.GetBytes(value ?? string.Empty));
        }

        /// <summary>
        /// Returns the MD5 of the data, as lower case hexadecimal.
        /// </summary>
        public static string CalculateMD5(byte[] data)
        {
            using (var md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(data ?? new byte[0]));
            }
        }

        /// <summary>
        /// Returns the SHA-256 of the UTF-8 text, as lower case hexadecimal.
        /// </summary>
        public static string CreateHash(string value)
        {
            using (var sha = SHA256.Create())
            {
                return ToHex(sha.ComputeHash(Encoding.UTF8.GetBytes(value ?? string.Empty)));
            }
        }

        /// <summary>
        /// Hashes a password with its salt in the membership format: Base64(hash(salt bytes + UTF-16 password)).
        /// </summary>
        /// <param name="password">The clear password.</param>
        /// <param name="salt">The salt, in Base64 (or plain text).</param>
        /// <param name="hashAlgorithmName">The hash algorithm name (MD5, SHA1, SHA256...).</param>
        public static string HashPassword(string password, string salt, string hashAlgorithmName)
        {
            var saltBytes = DecodeSalt(salt);
            var passwordBytes = Encoding.Unicode.GetBytes(password ?? string.Empty);
            var data = new byte[saltBytes.Length + passwordBytes.Length];
            Buffer.BlockCopy(saltBytes, 0, data, 0, saltBytes.Length);
            Buffer.BlockCopy(passwordBytes, 0, data, saltBytes.Length, passwordBytes.Length);

            using (var algorithm = HashAlgorithm.Create(string.IsNullOrEmpty(hashAlgorithmName) ? "SHA1" : hashAlgorithmName))
            {
                if (algorithm == null)
                {
                    throw new ArgumentException("Unknown hash algorithm: " + hashAlgorithmName, nameof(hashAlgorithmName));
                }

                return Convert.ToBase64String(algorithm.ComputeHash(data));
            }
        }

        #endregion

        #region Encryption

        public static string DecryptBasic(string cipherText, string passPhrase)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                return string.Empty;
            }

            return Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(cipherText), passPhrase, BasicSalt));
        }

        public static byte[] DecryptBasic(byte[] data, string passPhrase)
        {
            return data == null ? null : Decrypt(data, passPhrase, BasicSalt);
        }

        public static string DecryptWithSalt(string cipherText, string passPhrase, string saltValue)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                return string.Empty;
            }

            return Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(cipherText), passPhrase, ToSalt(saltValue)));
        }

        public static byte[] DecryptWithSalt(byte[] cipherText, string passPhrase, string saltValue)
        {
            return cipherText == null ? null : Decrypt(cipherText, passPhrase, ToSalt(saltValue));
        }

        public static string EncryptBasic(string plainText, string passPhrase)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                return string.Empty;
            }

            return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(plainText), passPhrase, BasicSalt));
        }

        /// <summary>
        /// Encrypts the rest of the stream; returns a new stream positioned at its start.
        /// </summary>
        public static Stream EncryptBasic(Stream plainText, string passPhrase)
        {
            if (plainText == null)
            {
                return null;
            }

            using (var buffer = new MemoryStream())
            {
                plainText.CopyTo(buffer);
                return new MemoryStream(Encrypt(buffer.ToArray(), passPhrase, BasicSalt));
            }
        }

        public static string EncryptWithSalt(string plainText, string passPhrase, string saltValue)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                return string.Empty;
            }

            return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(plainText), passPhrase, ToSalt(saltValue)));
        }

        public static byte[] EncryptWithSalt(byte[] plainText, string passPhrase, string saltValue)
        {
            return plainText == null ? null : Encrypt(plainText, passPhrase, ToSalt(saltValue));
        }

        /// <summary>
        /// Generates a random 256 bits key.
        /// </summary>
        public static byte[] GenerateKey()
        {
            var key = new byte[32];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(key);
            }

            return key;
        }

        #endregion

        #region Encrypted files

        /// <summary>
        /// Loads an object saved by <see cref="SaveObjectToEncryptedFile"/>.
        /// </summary>
        /// <param name="fileName">The file.</param>
        /// <param name="createAnInstanceIfNotExists">Returns a new instance when the file does not exist (or is empty).</param>
        /// <param name="machineName">The salt the file was saved with; the name of this machine when null.</param>
        public static T LoadObjectFromEncryptedFile<T>(string fileName, bool createAnInstanceIfNotExists, string machineName = null)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName) || new FileInfo(fileName).Length == 0)
            {
                return createAnInstanceIfNotExists ? Activator.CreateInstance<T>() : default(T);
            }

            var content = DecryptWithSalt(File.ReadAllBytes(fileName), EncryptedFilePassPhrase, machineName ?? Environment.MachineName);
            return SerializationManager.LoadObjectFromString<T>(Encoding.UTF8.GetString(content));
        }

        /// <summary>
        /// Serializes the object and saves it encrypted.
        /// </summary>
        /// <param name="fileName">The file.</param>
        /// <param name="value">The object to save.</param>
        /// <param name="salt">The salt; the name of this machine when null.</param>
        public static void SaveObjectToEncryptedFile(string fileName, object value, string salt)
        {
            var content = Encoding.UTF8.GetBytes(SerializationManager.SaveObjectToString(value));
            File.WriteAllBytes(fileName, EncryptWithSalt(content, EncryptedFilePassPhrase, salt ?? Environment.MachineName));
        }

        #endregion

        #region Private

        private static byte[] Encrypt(byte[] plainData, string passPhrase, byte[] salt)
        {
            using (var aes = CreateAes(passPhrase, salt))
            {
                aes.GenerateIV();
                using (var encryptor = aes.CreateEncryptor())
                {
                    var cipher = encryptor.TransformFinalBlock(plainData, 0, plainData.Length);
                    var result = new byte[IVSize + cipher.Length];
                    Buffer.BlockCopy(aes.IV, 0, result, 0, IVSize);
                    Buffer.BlockCopy(cipher, 0, result, IVSize, cipher.Length);
                    return result;
                }
            }
        }

        private static byte[] Decrypt(byte[] cipherData, string passPhrase, byte[] salt)
        {
            if (cipherData.Length < IVSize)
            {
                throw new CryptographicException("The encrypted data is too short.");
            }

            using (var aes = CreateAes(passPhrase, salt))
            {
                var iv = new byte[IVSize];
                Buffer.BlockCopy(cipherData, 0, iv, 0, IVSize);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    return decryptor.TransformFinalBlock(cipherData, IVSize, cipherData.Length - IVSize);
                }
            }
        }

        private static Aes CreateAes(string passPhrase, byte[] salt)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (var keyDerivation = new Rfc2898DeriveBytes(passPhrase ?? string.Empty, salt, IterationCount))
            {
                aes.Key = keyDerivation.GetBytes(32);
            }

            return aes;
        }

        /// <summary>
        /// Turns a salt text of any length into the 32 bytes the key derivation needs.
        /// </summary>
        private static byte[] ToSalt(string saltValue)
        {
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(saltValue ?? string.Empty));
            }
        }

        private static byte[] DecodeSalt(string salt)
        {
            if (string.IsNullOrEmpty(salt))
            {
                return new byte[0];
            }

            try
            {
                return Convert.FromBase64String(salt);
            }
            catch (FormatException)
            {
                return Encoding.UTF8.GetBytes(salt);
            }
        }

        private static string ToHex(byte[] data)
        {
            var builder = new StringBuilder(data.Length * 2);
            foreach (var b in data)
            {
                builder.Append(b.ToString("x2"));
            }

            return builder.ToString();
        }

        #endregion
    }
}
