using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Services.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Google Authenticator: a code computed from a shared secret and the time (see <see cref="GoogleAuthenticatorManager"/>).
    /// </summary>
    public class GoogleAuthenticatorTwoFactorDescriptor : BaseTwoFactorDescriptor
    {
        public override TwoFactorAuthenticationType AuthenticationType
        {
            get { return TwoFactorAuthenticationType.GoogleAuthenticator; }
        }

        public override bool ValidateDataSourceMode(TwoFactorInfo twoFactorInfo, BaseConnectionDataSource dataSource)
        {
            return base.ValidateDataSourceMode(twoFactorInfo, dataSource) && !string.IsNullOrEmpty(twoFactorInfo.Key);
        }

        /// <summary>
        /// When the application is locked with Google Authenticator, asks the user for the current code and checks it.
        /// </summary>
        public bool ValidateApplicationMode()
        {
            if (!LockManager.CanLockWithGoogleAuthenticator)
            {
                return true;
            }

            var key = LockManager.GoogleAuthenticatorKey;
            var code = UIService.ShowTextFieldSheetAlert(UIResources.lblTwoFactor, UIResources.lblGoogleAuthenticatorCode, c => GoogleAuthenticatorManager.IsValidCode(key, c), null, true);
            return GoogleAuthenticatorManager.IsValidCode(key, code);
        }
    }
}
