/*
 * Controls application locking and unlocking. Lock settings and the IsLocked flag live in the
 * static LockManager, so every instance reads and writes the same state, while the reentrancy flag
 * belongs to one instance. EnsureApplicationUnlocked runs a fixed chain: application or Windows
 * password, device check, Google Authenticator, then Yubikey; any failing step returns false, and
 * IsLocked is cleared only when all of them pass.
 */
using Daldevel.RemoteDesktopManager.Properties;
using System;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class LockService : ILockService
    {
        /// <summary>
        /// True while an unlock sequence is running on this instance; a nested
        /// EnsureApplicationUnlocked call sees it and returns false instead of starting a second
        /// sequence.
        /// </summary>
        private bool _disableSetLockApplicationDuration;

        public bool CanLockApplication => Managers.LockManager.CanLockApplication;
        public bool CanLockWithApplicationPassword => Managers.LockManager.CanLockWithApplicationPassword;
        public bool CanLockWithGoogleAuthenticator => Managers.LockManager.CanLockWithGoogleAuthenticator;
        public bool CanLockWithWindowsPassword => Managers.LockManager.CanLockWithWindowsPassword;
        public bool CanLockWithYubikey => Managers.LockManager.CanLockWithYubikey;
        public string GoogleAuthenticatorKey { get => Managers.LockManager.GoogleAuthenticatorKey; set => Managers.LockManager.GoogleAuthenticatorKey = value; }
        public string IntegratedValue => UIResources.LockSectionIntegratedItems;
        public bool IsLocked => Managers.LockManager.IsLocked;
        public bool ProtectWithFingerprint { get => Managers.LockManager.ProtectWithFingerprint; set => Managers.LockManager.ProtectWithFingerprint = value; }
        public string ServiceName => "Lock";
        public string Yubikey { get => Managers.LockManager.Yubikey; set => Managers.LockManager.Yubikey = value; }

        public void ClearApplicationLogon()
        {
            Managers.LockManager.ClearApplicationLogon();
        }

        /// <summary>
        /// Returns true at once when not locked, without checking the password. The flag is reset
        /// in finally so an exception from any step cannot leave later calls refused.
        /// </summary>
        public bool EnsureApplicationUnlocked(string password)
        {
            if (!IsLocked)
            {
                return true;
            }

            if (_disableSetLockApplicationDuration)
            {
                return false;
            }

            _disableSetLockApplicationDuration = true;
            try
            {
                return EnsureUnlocked(password);
            }
            finally
            {
                _disableSetLockApplicationDuration = false;
            }
        }

        public void Lock(bool minimize, bool isAutomatic = false)
        {
            Managers.LockManager.Lock(minimize, isAutomatic);
        }

        public void SaveApplicationLogon(string password, int nIterations = 1000)
        {
            Managers.LockManager.SaveApplicationLogon(password, nIterations);
        }

        private static bool EnsureUnlocked(string password)
        {
            if (!TryEnsureWindowsUnlock(password))
            {
                return false;
            }

            if (!CanUnlockOnDevice())
            {
                return false;
            }

            if (!RemoteDesktopManager.Managers.TwoFactorManager.GoogleAuthenticator.ValidateApplicationMode())
            {
                return false;
            }

            if (!RemoteDesktopManager.Managers.TwoFactorManager.Yubikey.ValidateApplicationMode())
            {
                return false;
            }

            // Reached only when every check above passed; TryEnsureWindowsUnlock may have set
            // IsLocked to true, so this is the step that actually unlocks.
            Managers.LockManager.IsLocked = false;

            return true;
        }

        private static void GetCurrentApplicationPassword(out string currentPassword)
        {
            Managers.LockManager.GetCurrentApplicationPassword(out currentPassword);
        }

        /// <summary>
        /// Always returns true, so this step never stops the unlock chain.
        /// </summary>
        private static bool CanUnlockOnDevice()
        {
            return true;
        }

        private static bool TryEnsureWindowsUnlock(string password)
        {
            GetCurrentApplicationPassword(out var currentPassword);

            // No stored password and the ApplicationPasswordEncrypt option off means there is
            // nothing to check, so this succeeds without touching IsLocked.
            if (string.IsNullOrEmpty(currentPassword) && !RemoteDesktopManager.Managers.OptionManager.Options.ApplicationPasswordEncrypt)
            {
                return true;
            }

            // From here on the application counts as locked, so a wrong password or a later
            // failing step leaves it locked.
            Managers.LockManager.IsLocked = true;

            // A Windows-password setup validates the supplied password against the current Windows
            // user name and returns that result directly, skipping SetCurrentPassword.
            if (Managers.LockManager.IsWindowsPassword(currentPassword))
            {
                return Managers.LockManager.ValidateAccountInformation(Environment.UserName, password);
            }

            if (!Managers.LockManager.IsPasswordCorrect(password))
            {
                return false;
            }

            // Stored only after IsPasswordCorrect accepts it.
            Managers.LockManager.SetCurrentPassword(password);
            return true;
        }
    }
}
