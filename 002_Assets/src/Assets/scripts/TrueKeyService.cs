using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Daldevel.TrueKeyManagement
{
    internal static class TrueKeyService
    {
        private const string VaultUrl = "https://idp.daldevel.net/vault";
        private const int PasswordHashIterations = 10000;

        public static TrueKeyService.DeviceCredentials RegisterDevice(string baseUrl, IHttpClient http)
        {
            JObject response = Post(http, baseUrl + "/device/register", new JObject());
            return new TrueKeyService.DeviceCredentials((string)response["id"], (string)response["token"]);
        }

        public static string StartAuthentication(TrueKeyService.VaultSession session, IHttpClient http)
        {
            JObject response = Post(http, session.BaseUrl + "/auth/start", new JObject
            {
                ["username"] = session.Username,
                ["deviceToken"] = session.Credentials.Token
            });
            return (string)response["transactionId"];
        }

        // Proves the password (by a hash of it) and the device (by the seed's HMAC of the transaction).
        public static AuthenticationFlow.AuthenticationContext Authenticate(TrueKeyService.VaultSession session, string password, string transactionId, IHttpClient http)
        {
            byte[] passwordHash;
            using (var sha = SHA256.Create())
            using (var kdf = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(password), sha.ComputeHash(Encoding.UTF8.GetBytes(session.Username)), PasswordHashIterations, HashAlgorithmName.SHA256))
            {
                passwordHash = kdf.GetBytes(32);
            }

            byte[] otp;
            using (var hmac = new HMACSHA256(session.DeviceInfo.Seed))
            {
                otp = hmac.ComputeHash(Encoding.UTF8.GetBytes(transactionId));
            }

            JObject response = Post(http, session.BaseUrl + "/auth/password", new JObject
            {
                ["transactionId"] = transactionId,
                ["username"] = session.Username,
                ["password"] = Convert.ToBase64String(passwordHash),
                ["otp"] = Convert.ToBase64String(otp)
            });

            var method = (AuthenticationFlow.AuthMethod)Enum.Parse(typeof(AuthenticationFlow.AuthMethod), (string)response["method"], true);
            var devices = (response["devices"] ?? new JArray()).Select(device => new AuthenticationFlow.DeviceEntry((string)device["name"], (string)device["id"])).ToArray();
            return new AuthenticationFlow.AuthenticationContext(method, (string)response["secret"], session.Username, devices, (string)response["token"]);
        }

        public static void SendVerificationEmail(TrueKeyService.VaultSession session, string username, string secret, IHttpClient http)
        {
            Post(http, session.BaseUrl + "/auth/email", new JObject { ["username"] = username, ["secret"] = secret });
        }

        public static void SendPushNotification(TrueKeyService.VaultSession session, string deviceId, string secret, IHttpClient http)
        {
            Post(http, session.BaseUrl + "/auth/push", new JObject { ["deviceId"] = deviceId, ["secret"] = secret });
        }

        // The token, once the second factor is confirmed; null while it is not.
        public static string PollToken(TrueKeyService.VaultSession session, string secret, IHttpClient http)
        {
            return (string)Post(http, session.BaseUrl + "/auth/poll", new JObject { ["secret"] = secret })["token"];
        }

        public static void TrustDevice(TrueKeyService.VaultSession session, string transactionId, string token, IHttpClient http)
        {
            Post(http, session.BaseUrl + "/device/trust", new JObject
            {
                ["transactionId"] = transactionId,
                ["deviceToken"] = session.Credentials.Token,
                ["token"] = token
            });
        }

        public static EncryptedVault GetVault(string token, IHttpClient http)
        {
            return Post(http, VaultUrl, new JObject { ["token"] = token }).ToObject<EncryptedVault>();
        }

        private static JObject Post(IHttpClient http, string url, JObject request)
        {
            JObject response = JObject.Parse(http.Post(url, request.ToString(Formatting.None)));
            if (response["error"] != null)
            {
                throw new BaseException((string)response["error"]);
            }

            return response;
        }

        public class DeviceCredentials
        {
            public readonly string Id;
            public readonly string Token;

            public DeviceCredentials(string id, string token)
            {
                Id = id;
                Token = token;
            }
        }

        public class VaultSession
        {
            public readonly string Username;
            public readonly string BaseUrl;
            public readonly TrueKeyService.DeviceCredentials Credentials;
            public readonly Crypto.DeviceInfo DeviceInfo;

            public VaultSession(string username, string baseUrl, TrueKeyService.DeviceCredentials credentials, Crypto.DeviceInfo deviceInfo)
            {
                Username = username;
                BaseUrl = baseUrl;
                Credentials = credentials;
                DeviceInfo = deviceInfo;
            }
        }
    }
}
