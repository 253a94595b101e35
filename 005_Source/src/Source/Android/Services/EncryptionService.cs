/*
 * Adapts the static EncryptionManager to IEncryptionService, covering hashing, key generation,
 * basic and salted encryption of strings, bytes and streams, and saving or loading objects in
 * encrypted files. Every member except SaveObjectToEncryptedFile hands its arguments to the
 * manager method of the same name and returns that method's result. So behaviour on null, empty or
 * wrong-key input is whatever EncryptionManager does. The service holds no state of its own.
 */
using System.IO;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class EncryptionService : IEncryptionService
    {
        public string ServiceName => "EncryptionService";

        /// <summary>
        /// This is the byte-array overload, and the string overload below it forwards to the
        /// manager's matching string overload.
        /// </summary>
        public string CalculateMD5(byte[] image)
        {
            return EncryptionManager.CalculateMD5(image);
        }

        public string CalculateMD5(string value)
        {
            return EncryptionManager.CalculateMD5(value);
        }

        public string CreateHash(string value)
        {
            return EncryptionManager.CreateHash(value);
        }

        /// <summary>
        /// The Basic overloads take only a pass phrase, while the WithSalt overloads further down
        /// also forward a salt value.
        /// </summary>
        public byte[] DecryptBasic(byte[] data, string passPhrase)
        {
            return EncryptionManager.DecryptBasic(data,passPhrase);
        }

        public string DecryptBasic(string cipherText, string passPhrase)
        {
            return EncryptionManager.DecryptBasic(cipherText, passPhrase);
        }

        public string DecryptWithSalt(string cipherText, string passPhrase, string saltValue)
        {
            return EncryptionManager.DecryptWithSalt(cipherText, passPhrase, saltValue);
        }

        public byte[] DecryptWithSalt(byte[] cipherText, string passPhrase, string saltValue)
        {
            return EncryptionManager.DecryptWithSalt(cipherText, passPhrase, saltValue);
        }

        public string EncryptBasic(string plainText, string passPhrase)
        {
            return EncryptionManager.EncryptBasic(plainText, passPhrase);
        }

        public Stream EncryptBasic(Stream plainText, string passPhrase)
        {
            return EncryptionManager.EncryptBasic(plainText, passPhrase);
        }

        public string EncryptWithSalt(string plainText, string passPhrase, string saltValue)
        {
            return EncryptionManager.EncryptWithSalt(plainText, passPhrase, saltValue);
        }

        public byte[] EncryptWithSalt(byte[] plainText, string passPhrase, string saltValue)
        {
            return EncryptionManager.EncryptWithSalt(plainText, passPhrase, saltValue);
        }

        /// <summary>
        /// Returns the key bytes that the manager generates, with no further processing.
        /// </summary>
        public byte[] GenerateKey()
        {
            return EncryptionManager.GenerateKey();
        }

        /// <summary>
        /// The flag and machineName reach the manager unchanged, and machineName is null when the
        /// caller omits it.
        /// </summary>
        public T LoadObjectFromEncryptedFile<T>(string fileName, bool createAnInstanceIfNotExists, string machineName = null)
        {
            return EncryptionManager.LoadObjectFromEncryptedFile<T>(fileName, createAnInstanceIfNotExists, machineName);
        }

        public void SaveObjectToEncryptedFile(string fileName, object value, string salt, bool ntfsEncrypt)
        {
            EncryptionManager.SaveObjectToEncryptedFile(fileName, value, salt);
        }
    }
}
