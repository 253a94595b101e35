using System.IO;
using System.Security.Cryptography;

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
    }
}
