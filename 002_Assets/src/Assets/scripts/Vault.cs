/*
 * Opens a password vault in one static call, with each step needing the result of the one before.
 * It gets device credentials from storage or by registering, then runs login and the second-factor
 * flow. It then downloads the encrypted vault and decrypts every account with a key derived from
 * the password.
 */
using System.Linq;

namespace Daldevel.TrueKeyManagement
{
    public class Vault
    {
        /// <summary>
        /// These match the storage keys that LoadDeviceCredentials and SaveDeviceCredentials write
        /// out as literals.
        /// </summary>
        public const string DEVICE_ID = "id";
        public const string DEVICE_TOKEN = "token";

        public readonly TrueKeyAccount[] TrueKeyAccounts;

        private Vault(TrueKeyAccount[] accounts)
        {
            TrueKeyAccounts = accounts;
        }

        public static Vault Open(string username, string password, ITrueKeyUI trueKeyUi, ITrueKeySecureStorage storage)
        {
            return Open(username, password, trueKeyUi, storage, new HttpClient());
        }

        public static Vault Open(string username, string password, ITrueKeyUI trueKeyUi, ITrueKeySecureStorage storage, IHttpClient http)
        {
            TrueKeyService.DeviceCredentials storedCredentials = LoadDeviceCredentials(storage);

            // Missing or blank stored values lead to a fresh registration.
            if (storedCredentials == null)
            {
                storedCredentials = TrueKeyService.RegisterDevice("https://idp.daldevel.net", http);
            }

            TrueKeyService.DeviceCredentials credentials = storedCredentials;

            var deviceInfo = Crypto.ParseDeviceInfo(credentials.Id);
            Crypto.ValidateDeviceInfo(deviceInfo);
            // Credentials are written back on every open, whether loaded or new, and before any
            // login request is made.
            SaveDeviceCredentials(credentials, storage);

            TrueKeyService.VaultSession session = new TrueKeyService.VaultSession(username, "https://idp.daldevel.net", credentials, deviceInfo);
            string transactionId = TrueKeyService.StartAuthentication(session, http);
            AuthenticationFlow.AuthenticationContext context = TrueKeyService.Authenticate(session, password, transactionId, http);

            // Read before the flow runs; when false, the device is trusted using the token the
            // flow returns.
            bool hasToken = context.NeedsToken;
            string token = AuthenticationFlow.ExecuteWithHttp(session, context, trueKeyUi, http);
            if (!hasToken)
            {
                TrueKeyService.TrustDevice(session, transactionId, token, http);
            }

            EncryptedVault encryptedVault = TrueKeyService.GetVault(token, http);

            // The key comes from the password and the vault's salt; that same key then decrypts
            // each account's password and note, which WordConverter turns into text.
            byte[] masterKey = Crypto.DecryptMasterKey(password, encryptedVault.MasterKeySalt, encryptedVault.EncryptedMasterKey);

            return new Vault(encryptedVault.EncryptedAccounts.Select(account => new TrueKeyAccount(account.Id, account.Name, account.Username, WordConverter.ToText(Crypto.Decrypt(masterKey, account.EncryptedPassword)), account.Url, WordConverter.ToText(Crypto.Decrypt(masterKey, account.EncryptedNote)))).ToArray());
        }

        private static TrueKeyService.DeviceCredentials LoadDeviceCredentials(ITrueKeySecureStorage storage)
        {
            string id = storage.LoadString("id");

            string token = storage.LoadString("token");

            // A blank id or a blank token on its own is enough to discard both.
            if (string.IsNullOrWhiteSpace(id))
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(token))
            {
                return null;
            }

            return new TrueKeyService.DeviceCredentials(id, token);
        }

        private static void SaveDeviceCredentials(TrueKeyService.DeviceCredentials credentials, ITrueKeySecureStorage storage)
        {
            storage.StoreString("id", credentials.Id);

            storage.StoreString("token", credentials.Token);
        }
    }
}
