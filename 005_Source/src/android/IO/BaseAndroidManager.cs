/*
 * Builds a fixed, process-wide registry of two-factor descriptors once, in the static constructor,
 * and answers lookups against it by authentication type or by name. Typed properties expose some
 * of the same descriptor instances directly. ValidateTwoFactorMode hands off to the matching
 * descriptor's data-source check only when the info is present, not None, known and configured.
 * IsTwoFactorModeDisabled reports the case where the type is known but the info is not configured.
 */
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class BaseAndroidManager
    {
        private static readonly List<BaseTwoFactorDescriptor> _twoFactorDescriptors = new List<BaseTwoFactorDescriptor>();
        /// <summary>
        /// A new array is built on each read, so callers cannot change the registry; its order is
        /// the Add order below.
        /// </summary>
        public static BaseTwoFactorDescriptor[] AllTwoFactorDescriptor => _twoFactorDescriptors.ToArray();

        public static DuoTwoFactorDescriptor DuoTwoFactorDescriptor { get; private set; }
        public static EmailTwoFactorDescriptor EmailTwoFactorDescriptor { get; private set; }
        public static GoogleAuthenticatorTwoFactorDescriptor GoogleAuthenticatorTwoFactorDescriptor { get; private set; }
        public static YubikeyTwoFactorDescriptor YubikeyTwoFactorDescriptor { get; private set; }
        public static RadiusTwoFactorDescriptor RadiusTwoFactorDescriptor { get; private set; }

        /// <summary>
        /// Each typed property is assigned before it is added, so the property and its list entry
        /// are the same object; the No and Sms descriptors are reachable only through the list.
        /// </summary>
        static BaseAndroidManager()
        {
            GoogleAuthenticatorTwoFactorDescriptor = new GoogleAuthenticatorTwoFactorDescriptor();
            YubikeyTwoFactorDescriptor = new YubikeyTwoFactorDescriptor();
            EmailTwoFactorDescriptor = new EmailTwoFactorDescriptor();
            DuoTwoFactorDescriptor = new DuoTwoFactorDescriptor();
            RadiusTwoFactorDescriptor = new RadiusTwoFactorDescriptor();

            _twoFactorDescriptors.Add(new NoTwoFactorDescriptor());
            _twoFactorDescriptors.Add(GoogleAuthenticatorTwoFactorDescriptor);
            _twoFactorDescriptors.Add(YubikeyTwoFactorDescriptor);
            _twoFactorDescriptors.Add(EmailTwoFactorDescriptor);
            _twoFactorDescriptors.Add(DuoTwoFactorDescriptor);
            _twoFactorDescriptors.Add(RadiusTwoFactorDescriptor);
            _twoFactorDescriptors.Add(new SmsTwoFactorDescriptor());
        }

        /// <summary>
        /// Get the BaseTwoFactorDescriptor corresponding to the TwoFactorAuthenticationType.
        /// </summary>
        /// <param name="authenticationType"></param>
        /// <returns>The corresponding BaseTwoFactorDescriptor or null if not found.</returns>
        public static BaseTwoFactorDescriptor GetTwoFactorDescriptorFromAuthenticationType(TwoFactorAuthenticationType authenticationType)
        {
            // If two descriptors shared a type, the earlier registered one would win.
            return _twoFactorDescriptors.FirstOrDefault(twoFactor => twoFactor.AuthenticationType == authenticationType);
        }

        public static BaseTwoFactorDescriptor GetTwoFactorDescriptorFromAuthenticationTypeName(string name)
        {
            // The == comparison is ordinal and case-sensitive.
            return _twoFactorDescriptors.FirstOrDefault(twoFactor => twoFactor.Name == name);
        }

        public static bool ValidateTwoFactorMode(TwoFactorInfo twoFactorInfo, BaseConnectionDataSource dataSource)
        {
            if (twoFactorInfo == null)
                return false;

            if (twoFactorInfo.AuthenticationType == TwoFactorAuthenticationType.None)
                return false;

            var twoFactorDescriptor = GetTwoFactorDescriptorFromAuthenticationType(twoFactorInfo.AuthenticationType);
            if (twoFactorDescriptor == null)
                return false;

            // An unknown type and an unconfigured known type both end up false here.
            if (!twoFactorInfo.IsConfigured)
                return false;

            return twoFactorDescriptor.ValidateDataSourceMode(twoFactorInfo, dataSource);
        }

        public static bool IsTwoFactorModeDisabled(TwoFactorInfo twoFactorInfo)
        {
            if (twoFactorInfo == null)
                return false;

            if (twoFactorInfo.AuthenticationType == TwoFactorAuthenticationType.None)
                return false;

            if (GetTwoFactorDescriptorFromAuthenticationType(twoFactorInfo.AuthenticationType) == null)
                return false;

            // Null info, None or an unknown type all return false, so a false result does not mean
            // the mode is enabled.
            return twoFactorInfo.IsConfigured == false;
        }
    }
}
