using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Services.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// YubiKey: the key types a one-time password (44 modhex characters) that starts with the public ID of the key.
    /// </summary>
    public class YubikeyTwoFactorDescriptor : BaseTwoFactorDescriptor
    {
        private const string ModHex = "cbdefghijklnrtuv";

        private const int OtpLength = 44;

        private const int PublicIDLength = 12;

        public override TwoFactorAuthenticationType AuthenticationType
        {
            get { return TwoFactorAuthenticationType.Yubikey; }
        }

        /// <summary>
        /// When the application is locked with a YubiKey, asks the user to touch the key and checks that the password
        /// typed comes from the key saved. The password is checked here, on the device: the Yubico validation service
        /// is not called.
        /// </summary>
        public bool ValidateApplicationMode()
        {
            if (!LockManager.CanLockWithYubikey)
            {
                return true;
            }

            var yubikey = LockManager.Yubikey;
            var otp = UIService.ShowTextFieldSheetAlert(UIResources.lblTwoFactor, Name, o => IsFromKey(yubikey, o), null, true);
            return IsFromKey(yubikey, otp);
        }

        private static bool IsFromKey(string yubikey, string otp)
        {
            otp = otp?.Trim().ToLowerInvariant();
            if (string.IsNullOrEmpty(yubikey) || otp == null || otp.Length != OtpLength || otp.Any(c => ModHex.IndexOf(c) < 0))
            {
                return false;
            }

            var publicID = yubikey.Trim().ToLowerInvariant();
            publicID = publicID.Length > PublicIDLength ? publicID.Substring(0, PublicIDLength) : publicID;
            return otp.StartsWith(publicID, StringComparison.Ordinal);
        }
    }
}
