using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Services.Managers
{
    /// <summary>
    /// The lock of the application: its password (kept as a check value in the options, never in clear), the master
    /// key derived from it that protects the secrets of the options, and the second factors that unlock it.
    /// </summary>
    public static class LockManager
    {
        private const int DefaultIterations = 1000;
        private static readonly byte[] MasterkeySalt = Encoding.UTF8.GetBytes("RemoteDesktopManager.ApplicationLock");

        private static bool isLocked;

        /// <summary>
        /// Locked by <see cref="Lock"/>, and from the start while the application password was not given again.
        /// </summary>
        public static bool IsLocked
        {
            get { return isLocked || (OptionManager.Options.ApplicationPasswordEncrypt && OptionManager.Options.ApplicationPassword == null); }
            set { isLocked = value; }
        }

        public static bool CanLockApplication => CanLockWithApplicationPassword || CanLockWithGoogleAuthenticator || CanLockWithYubikey || ProtectWithFingerprint;

        public static bool CanLockWithApplicationPassword => !string.IsNullOrEmpty(OptionManager.Options.SafeApplicationPasswordInfo) && !Unlocks(string.Empty);

        public static bool CanLockWithGoogleAuthenticator => !string.IsNullOrEmpty(GoogleAuthenticatorKey);

        /// <summary>
        /// A device has no Windows account to unlock with.
        /// </summary>
        public static bool CanLockWithWindowsPassword => false;

        public static bool CanLockWithYubikey => !string.IsNullOrEmpty(Yubikey);

        public static string GoogleAuthenticatorKey
        {
            get { return OptionManager.Options.TwoFactorGoogleAuthenticator; }
            set { OptionManager.Options.TwoFactorGoogleAuthenticator = value; }
        }

        public static bool ProtectWithFingerprint
        {
            get { return OptionManager.Options.UseFingerprint; }
            set { OptionManager.Options.UseFingerprint = value; }
        }

        public static string Yubikey
        {
            get { return OptionManager.Options.TwoFactorYubiKey; }
            set { OptionManager.Options.TwoFactorYubiKey = value; }
        }

        /// <summary>
        /// Removes the application password: the secrets of the options are kept unencrypted again.
        /// </summary>
        public static void ClearApplicationLogon()
        {
            var options = OptionManager.Options;
            options.RekeyLucidRefreshTokens(AdvancedEncryptionManager.Masterkey, null);
            options.RekeyDaldevelAccountApplicationPassword(AdvancedEncryptionManager.Masterkey, null);
            options.SetSafeApplicationPassword(string.Empty);
            options.ApplicationPassword = null;
            options.ApplicationPasswordEncrypt = false;
            options.EncryptionInfo = string.Empty;
            AdvancedEncryptionManager.Masterkey = null;
            IsLocked = false;
            OptionManager.SaveOptions();
        }

        /// <summary>
        /// The password the application was unlocked with; empty while it is locked or has none.
        /// </summary>
        public static void GetCurrentApplicationPassword(out string currentPassword)
        {
            currentPassword = OptionManager.Options.ApplicationPassword.FromSecureString() ?? string.Empty;
        }

        public static bool IsPasswordCorrect(string password)
        {
            return Unlocks(password);
        }

        public static bool IsWindowsPassword(string password)
        {
            return false;
        }

        /// <summary>
        /// Locks the application when it can be unlocked again; the password and the master key are forgotten until
        /// the user gives the password again.
        /// </summary>
        public static void Lock(bool minimize, bool isAutomatic)
        {
            if (!CanLockApplication)
            {
                return;
            }

            IsLocked = true;
            OptionManager.Options.ApplicationPassword = null;
            AdvancedEncryptionManager.Masterkey = null;
            LogManager.LogInfo(isAutomatic ? "Application locked automatically" : "Application locked");
        }

        /// <summary>
        /// Sets the application password: the check value of the options and the master key change, and the secrets
        /// kept with the old master key are encrypted again with the new one.
        /// </summary>
        public static void SaveApplicationLogon(string password, int nIterations)
        {
            if (string.IsNullOrEmpty(password))
            {
                ClearApplicationLogon();
                return;
            }

            var options = OptionManager.Options;
            nIterations = nIterations > 0 ? nIterations : DefaultIterations;
            var masterkey = DeriveMasterkey(password, nIterations);
            options.RekeyLucidRefreshTokens(AdvancedEncryptionManager.Masterkey, masterkey);
            options.RekeyDaldevelAccountApplicationPassword(AdvancedEncryptionManager.Masterkey, masterkey);
            options.SetSafeApplicationPassword(password);
            options.ApplicationPassword = password.ToSecureString();
            options.ApplicationPasswordEncrypt = true;
            options.EncryptionInfo = "SCB2;" + nIterations.ToString(CultureInfo.InvariantCulture);
            AdvancedEncryptionManager.Masterkey = masterkey;
            OptionManager.SaveOptions();
        }

        /// <summary>
        /// Keeps the password the application was unlocked with, and the master key derived from it.
        /// </summary>
        public static void SetCurrentPassword(string password)
        {
            var options = OptionManager.Options;
            options.ApplicationPassword = (password ?? string.Empty).ToSecureString();
            AdvancedEncryptionManager.Masterkey = string.IsNullOrEmpty(password) ? null : DeriveMasterkey(password, SavedIterations());

            // The data sources and second factors read while the application was locked can be decrypted now.
            options.EncryptedDataSources = options.EncryptedDataSourcesPlain;
            options.EncryptedDataSourcesPlain = null;
            options.EncryptedTwoFactorDuo = options.EncryptedTwoFactorDuoPlain;
            options.EncryptedTwoFactorGoogleAuthenticator = options.EncryptedTwoFactorGoogleAuthenticatorPlain;
            options.EncryptedTwoFactorYubiKey = options.EncryptedTwoFactorYubiKeyPlain;
        }

        /// <summary>
        /// A device has no Windows account: no account information is valid.
        /// </summary>
        public static bool ValidateAccountInformation(string userName, string password)
        {
            return false;
        }

        /// <summary>
        /// Whether the password decrypts the check value the options keep (a wrong key fails or gives other bytes).
        /// </summary>
        private static bool Unlocks(string password)
        {
            try
            {
                return EncryptionManager.DecryptBasic(OptionManager.Options.SafeApplicationPasswordInfo, password ?? string.Empty) == global::k.a(59472);
            }
            catch (Exception ex) when (ex is CryptographicException || ex is FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// The iteration count the master key was derived with when the password was set ("SCB2;count").
        /// </summary>
        private static int SavedIterations()
        {
            var info = OptionManager.Options.EncryptionInfo ?? string.Empty;
            int iterations;
            return int.TryParse(info.Substring(info.IndexOf(';') + 1), NumberStyles.None, CultureInfo.InvariantCulture, out iterations) ? iterations : DefaultIterations;
        }

        private static byte[] DeriveMasterkey(string password, int iterations)
        {
            using (var derive = new Rfc2898DeriveBytes(password, MasterkeySalt, iterations))
            {
                return derive.GetBytes(32);
            }
        }
    }
}
