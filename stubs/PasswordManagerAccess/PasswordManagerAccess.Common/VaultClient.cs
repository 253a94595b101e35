// Stand-in for PasswordManagerAccess's web and crypto code (the library is not on NuGet): what the stand-in
// password-manager clients share. A client signs in to its service with a hash of the password (the HMAC-SHA256 of
// the password keyed with PBKDF2-SHA256 of the password, salted with the SHA-256 of the lower-case user name),
// downloads the vault with the session it gets, and decrypts the items (AES-256-CBC, "iv|ciphertext" in base 64) with
// the key derived the same way from the vault's secret. A refusal is an HTTP 401 or 403 answer {"error", "message"}.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace PasswordManagerAccess.Common
{
    public static class VaultClient
    {
        private const int Iterations = 5000;

        /// <summary>
        /// Signs in to the service at <paramref name="baseUrl"/> and gives the items of the vault (id, name, folder,
        /// username, password), decrypted with the key of <paramref name="vaultSecret"/> (the password when null).
        /// </summary>
        public static JObject[] Open(string baseUrl, string username, string password, string vaultSecret, string device)
        {
            var key = DeriveKey(password, username);
            string hash;
            using (var hmac = new HMACSHA256(key))
            {
                hash = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(password)));
            }

            baseUrl = baseUrl.TrimEnd('/');
            var session = Send("POST", baseUrl + "/login", null, new JObject { ["username"] = username, ["hash"] = hash, ["device"] = device });
            var vault = Send("GET", baseUrl + "/vault", (string)session["token"], null);

            var vaultKey = vaultSecret == null ? key : DeriveKey(vaultSecret, username);
            if (Decrypt(vaultKey, (string)vault["check"]) != username.ToLowerInvariant())
            {
                throw new BadCredentialsException("wrong_key", "The vault can't be decrypted with this key.");
            }

            return vault["items"].Select(i => new JObject
            {
                ["id"] = i["id"],
                ["name"] = i["name"],
                ["folder"] = i["folder"],
                ["username"] = Decrypt(vaultKey, (string)i["username"]),
                ["password"] = Decrypt(vaultKey, (string)i["password"])
            }).ToArray();
        }

        /// <summary>
        /// Sends a JSON request (with a bearer token when given) and reads the JSON answer. A 401 or 403 answer throws
        /// <see cref="BadCredentialsException"/>; other failures throw the <see cref="WebException"/>.
        /// </summary>
        public static JToken Send(string method, string url, string token, JToken body)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Accept = "application/json";
            if (token != null)
            {
                request.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
            }

            if (body != null)
            {
                var data = Encoding.UTF8.GetBytes(body.ToString());
                request.ContentType = "application/json";
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }

            try
            {
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    return JToken.Parse(reader.ReadToEnd());
                }
            }
            catch (WebException e) when (e.Response is HttpWebResponse response && (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden))
            {
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    var error = JObject.Parse(reader.ReadToEnd());
                    throw new BadCredentialsException((string)error["error"], (string)error["message"]);
                }
            }
        }

        private static string Decrypt(byte[] key, string text)
        {
            var parts = (text ?? string.Empty).Split('|');
            try
            {
                using (var aes = Aes.Create())
                using (var decryptor = aes.CreateDecryptor(key, Convert.FromBase64String(parts[0])))
                {
                    var cipher = Convert.FromBase64String(parts[1]);
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
                }
            }
            catch (CryptographicException)
            {
                // A wrong key mostly shows as a wrong padding.
                return null;
            }
        }

        private static byte[] DeriveKey(string secret, string username)
        {
            using (var sha = SHA256.Create())
            using (var kdf = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(secret), sha.ComputeHash(Encoding.UTF8.GetBytes(username.ToLowerInvariant())), Iterations, HashAlgorithmName.SHA256))
            {
                return kdf.GetBytes(32);
            }
        }
    }
}
