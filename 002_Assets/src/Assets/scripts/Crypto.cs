using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Daldevel.TrueKeyManagement
{
    internal static class Crypto
    {
        private const int DeviceInfoVersion = 1;
        private const int SeedLength = 32;
        private const int KeyIterations = 10000;
        private const int KeyLength = 32;
        private const int NonceLength = 13;
        private const int TagLength = 16;
        private const int BlockLength = 16;

        // A device id is the base64 of a version byte and the seed the device proves itself with.
        public static Crypto.DeviceInfo ParseDeviceInfo(string deviceId)
        {
            byte[] data = Convert.FromBase64String(deviceId);
            return new Crypto.DeviceInfo(data[0], data.Skip(1).ToArray());
        }

        public static void ValidateDeviceInfo(Crypto.DeviceInfo deviceInfo)
        {
            if (deviceInfo.Version != DeviceInfoVersion || deviceInfo.Seed.Length != SeedLength)
            {
                throw new BaseException($"Unsupported device info, version {deviceInfo.Version}");
            }
        }

        public static byte[] DecryptMasterKey(string password, byte[] salt, byte[] encryptedMasterKey)
        {
            using (var kdf = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(password), salt, KeyIterations, HashAlgorithmName.SHA256))
            {
                return Decrypt(kdf.GetBytes(KeyLength), encryptedMasterKey);
            }
        }

        // AES-CCM (NIST SP 800-38C) without associated data: nonce (13 bytes) || ciphertext || tag (16 bytes).
        public static byte[] Decrypt(byte[] key, byte[] encrypted)
        {
            int length = encrypted.Length - NonceLength - TagLength;
            if (length < 0 || length > 0xFFFF)
            {
                throw new CryptographicException("Encrypted data has a wrong length");
            }

            var cipher = new BlockCipher(key);
            byte[] nonce = encrypted.Take(NonceLength).ToArray();
            byte[] plain = new byte[length];
            for (int offset = 0; offset < length; offset += BlockLength)
            {
                byte[] keyStream = EncryptBlock(cipher, CreateBlock(1, nonce, offset / BlockLength + 1));
                for (int index = 0; index < BlockLength && offset + index < length; index++)
                {
                    plain[offset + index] = (byte)(encrypted[NonceLength + offset + index] ^ keyStream[index]);
                }
            }

            byte[] mac = EncryptBlock(cipher, CreateBlock(8 * ((TagLength - 2) / 2) + 1, nonce, length));
            for (int offset = 0; offset < length; offset += BlockLength)
            {
                for (int index = 0; index < BlockLength && offset + index < length; index++)
                {
                    mac[index] ^= plain[offset + index];
                }

                mac = EncryptBlock(cipher, mac);
            }

            byte[] tagMask = EncryptBlock(cipher, CreateBlock(1, nonce, 0));
            int difference = 0;
            for (int index = 0; index < TagLength; index++)
            {
                difference |= mac[index] ^ tagMask[index] ^ encrypted[NonceLength + length + index];
            }

            if (difference != 0)
            {
                throw new CryptographicException("Wrong key or corrupt data");
            }

            return plain;
        }

        // flags || nonce || a 2-byte big-endian count (the message length in B0, the counter in the others).
        private static byte[] CreateBlock(int flags, byte[] nonce, int count)
        {
            byte[] block = new byte[BlockLength];
            block[0] = (byte)flags;
            nonce.CopyTo(block, 1);
            block[BlockLength - 2] = (byte)(count >> 8);
            block[BlockLength - 1] = (byte)count;
            return block;
        }

        private static byte[] EncryptBlock(BlockCipher cipher, byte[] data)
        {
            uint[] words = Enumerable.Range(0, 4).Select(index => WordConverter.SwapByteOrder(BitConverter.ToUInt32(data, index * 4))).ToArray();
            Block result = cipher.Encrypt(BlockCipher.SplitIntoBlocks(words)[0]);
            return Enumerable.Range(0, 4).SelectMany(index => BitConverter.GetBytes(WordConverter.SwapByteOrder(result[index]))).ToArray();
        }

        public class DeviceInfo
        {
            public readonly int Version;
            public readonly byte[] Seed;

            public DeviceInfo(int version, byte[] seed)
            {
                Version = version;
                Seed = seed;
            }
        }
    }
}
