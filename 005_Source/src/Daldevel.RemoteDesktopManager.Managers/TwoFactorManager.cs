using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The two factor authentication descriptors; they are registered in <see cref="BaseAndroidManager"/>.
    /// </summary>
    public static class TwoFactorManager
    {
        public static BaseTwoFactorDescriptor[] Descriptors => BaseAndroidManager.AllTwoFactorDescriptor;

        public static GoogleAuthenticatorTwoFactorDescriptor GoogleAuthenticator => BaseAndroidManager.GoogleAuthenticatorTwoFactorDescriptor;

        public static YubikeyTwoFactorDescriptor Yubikey => BaseAndroidManager.YubikeyTwoFactorDescriptor;

        public static BaseTwoFactorDescriptor Find(TwoFactorAuthenticationType authenticationType)
        {
            return BaseAndroidManager.GetTwoFactorDescriptorFromAuthenticationType(authenticationType);
        }

        public static BaseTwoFactorDescriptor FindByName(string name)
        {
            return BaseAndroidManager.GetTwoFactorDescriptorFromAuthenticationTypeName(name);
        }

        public static bool ValidateDataSourceMode(TwoFactorInfo info, BaseConnectionDataSource dataSource)
        {
            return BaseAndroidManager.ValidateTwoFactorMode(info, dataSource);
        }
    }
}
