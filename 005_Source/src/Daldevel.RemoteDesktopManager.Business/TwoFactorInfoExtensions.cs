using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Reading of the two-factor information of a user (a type of the server API client).
    /// </summary>
    public static class TwoFactorInfoExtensions
    {
        /// <summary>
        /// Whether a known kind of second factor was chosen but is not configured (then it is not asked).
        /// </summary>
        public static bool IsDisabled(this TwoFactorInfo twoFactorInfo)
        {
            return BaseAndroidManager.IsTwoFactorModeDisabled(twoFactorInfo);
        }
    }
}
