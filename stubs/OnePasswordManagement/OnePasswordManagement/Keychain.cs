// Stand-in for the 1Password local keychain reader OnePasswordManagement (the library is not on NuGet). It reads an
// Agile Keychain folder (data/default/encryptionKeys.js and one <uuid>.1password file per item).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace OnePasswordManagement
{
    /// <summary>
    /// A local 1Password keychain (data folder) opened with its master password. The keys of the keychain are
    /// encrypted with a key derived from the master password (PBKDF2-SHA1, AES-128-CBC) and checked with their
    /// validation; each item is encrypted with one of them (OpenSSL "Salted__" format, AES-128-CBC).
    /// </summary>
    public class Keychain
    {
        private readonly string folder;
        private readonly Dictionary<string, byte[]> keys = new Dictionary<string, byte[]>();

        public Keychain(string path, string password)
        {
            this.folder = Path.Combine(path ?? string.Empty, "data", "default");
            var file = Path.Combine(this.folder, "encryptionKeys.js");
            if (!File.Exists(file))
            {
                throw new ArgumentException("This folder is not a 1Password keychain: " + path, "path");
            }

            foreach (var entry in JObject.Parse(File.ReadAllText(file))["list"])
            {
                var data = Convert.FromBase64String((string)entry["data"]);
                byte[] key;
                using (var kdf = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(password ?? string.Empty), data.Skip(8).Take(8).ToArray(), (int)entry["iterations"]))
                {
                    var derived = kdf.GetBytes(32);
                    key = Decrypt(data, derived.Take(16).ToArray(), derived.Skip(16).ToArray());
                }

                if (key == null || !key.SequenceEqual(Decrypt((string)entry["validation"], key) ?? new byte[0]))
                {
                    throw new ArgumentException("The master password of the keychain is wrong.", "password");
                }

                this.keys[(string)entry["identifier"]] = key;
                this.keys[(string)entry["level"]] = key;
            }
        }

        public bool TryGetItem(string uuid, out KeychainItem item)
        {
            item = null;
            var file = string.IsNullOrEmpty(uuid) || uuid.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 ? null : Path.Combine(this.folder, uuid + ".1password");
            if (file == null || !File.Exists(file))
            {
                return false;
            }

            var json = JObject.Parse(File.ReadAllText(file));
            byte[] key;
            var plain = this.keys.TryGetValue((string)json["keyID"] ?? (string)json["securityLevel"] ?? string.Empty, out key) ? Decrypt((string)json["encrypted"], key) : null;
            if (plain == null)
            {
                return false;
            }

            var content = JObject.Parse(Encoding.UTF8.GetString(plain));
            Func<string, string> field = name => (string)content["fields"]?.FirstOrDefault(f => (string)f["designation"] == name)?["value"];
            item = new KeychainItem(uuid, (string)json["title"], field("username"), (string)content["password"] ?? field("password"));
            return true;
        }

        // OpenSSL format: "Salted__", salt, ciphertext; key and IV from MD5 of the password and salt (EVP_BytesToKey).
        private static byte[] Decrypt(string text, byte[] password)
        {
            var data = Convert.FromBase64String(text ?? string.Empty);
            using (var md5 = MD5.Create())
            {
                var salt = data.Skip(8).Take(8).ToArray();
                var key = md5.ComputeHash(password.Concat(salt).ToArray());
                var iv = md5.ComputeHash(key.Concat(password).Concat(salt).ToArray());
                return Decrypt(data, key, iv);
            }
        }

        private static byte[] Decrypt(byte[] data, byte[] key, byte[] iv)
        {
            try
            {
                using (var aes = Aes.Create())
                using (var decryptor = aes.CreateDecryptor(key, iv))
                {
                    return decryptor.TransformFinalBlock(data, 16, data.Length - 16);
                }
            }
            catch (CryptographicException)
            {
                return null;
            }
        }
    }
}
