using System;
using System.Globalization;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Answers the registration, edition and trial questions.
    /// A serial is valid only once the vendor's licence check accepts it; that check (its algorithm, its keys and
    /// its trial server) is not part of this code, so no serial is ever accepted and no trial is ever granted here:
    /// the application stays unregistered, its trial over, and the enterprise features stay locked.
    /// </summary>
    public static class RegistrationManager
    {
        private const string EnterpriseEditionLabel = "Enterprise";
        private const string FreeEditionLabel = "Free";
        private const string UnregisteredLabel = "Unregistered";

        #region Registration state

        /// <summary>
        /// The serial entered by the user, kept in the options.
        /// </summary>
        public static string Serial
        {
            get => OptionManager.Options.RegistrationSerial;
            set => OptionManager.Options.RegistrationSerial = value;
        }

        /// <summary>
        /// The data source whose settings hold the licence in use, <see cref="Guid.Empty"/> when none.
        /// </summary>
        public static Guid LicenseDatasourceID { get; set; }

        /// <summary>
        /// The free edition (set by the application); it gives no enterprise feature.
        /// </summary>
        public static bool IsFreeEdition { get; set; }

        /// <summary>
        /// The registration state is read from the options: there is nothing to wait for.
        /// </summary>
        public static bool IsReady => true;

        public static bool IsBeta => false;

        public static bool IsEnterpriseEdition => IsValidLicense(Serial);

        public static bool IsRegisteredFree => IsFreeEdition && IsValidLicense(Serial);

        public static bool IsRegisteredJump => IsEnterpriseEdition;

        /// <summary>
        /// A trial is granted by the vendor's trial server only: none is running here.
        /// </summary>
        public static bool IsTrial => false;

        /// <summary>
        /// Without a valid registration or a running trial, the trial is over.
        /// </summary>
        public static bool IsTrialExpired => !IsEnterpriseEdition && !IsTrial;

        public static int TrialRemainingDays => 0;

        public static int FreeRegistrationDaysLeft => 0;

        public static DateTime? UpgradeExpiration => GetExpirationDateFromSerial(Serial, true);

        public static string EnterpriseLabel => EnterpriseEditionLabel;

        public static string CurrentEditionLabel => IsEnterpriseEdition ? EnterpriseEditionLabel : IsFreeEdition ? FreeEditionLabel : UnregisteredLabel;

        #endregion

        #region Checks

        /// <summary>
        /// Checks the serial of the options.
        /// </summary>
        /// <param name="showMessage">Writes the result in the application log.</param>
        public static RegistrationError CheckRegistration(bool showMessage)
        {
            var serial = Serial;
            var result = string.IsNullOrEmpty(serial) ? RegistrationError.NotRegistered : IsValidLicense(serial) ? RegistrationError.None : RegistrationError.InvalidSerial;
            if (showMessage && result != RegistrationError.None)
            {
                LogManager.LogInfo("Registration: " + result);
            }

            return result;
        }

        /// <summary>
        /// Updates are given while the upgrade period of a valid registration runs.
        /// </summary>
        public static bool CanUpdate()
        {
            var expiration = UpgradeExpiration;
            return expiration.HasValue && expiration.Value >= DateTime.Today;
        }

        /// <summary>
        /// The expiration date written in a valid serial; null for a serial that cannot be validated.
        /// </summary>
        public static DateTime? GetExpirationDateFromSerial(string serial, bool isCurrentRegistration)
        {
            return null;
        }

        /// <summary>
        /// A serial that cannot be validated counts as expired.
        /// </summary>
        public static bool IsExpired(string serial)
        {
            var expiration = GetExpirationDateFromSerial(serial, false);
            return !expiration.HasValue || expiration.Value < DateTime.Today;
        }

        /// <summary>
        /// Whether the vendor's licence check accepts the serial; it is not available here, so no serial is valid.
        /// </summary>
        public static bool IsValidLicense(string serial)
        {
            return false;
        }

        public static bool ValidateEnterprise()
        {
            return IsEnterpriseEdition;
        }

        #endregion

        #region Labels

        public static string GetEditionLabel(ApplicationEdition edition)
        {
            return edition.ToString();
        }

        public static string GetExpirationLabel()
        {
            return GetExpirationLabel(UpgradeExpiration, false);
        }

        public static string GetExpirationLabel(DateTime? date, bool isSubscription)
        {
            if (!date.HasValue)
            {
                return string.Empty;
            }

            var text = date.Value.ToString("d", CultureInfo.CurrentCulture);
            return isSubscription ? "Subscription expires on " + text : "Upgrades until " + text;
        }

        public static string GetTrialRemainingDaysLabel()
        {
            return IsTrial ? TrialRemainingDays.ToString(CultureInfo.CurrentCulture) + " days left" : "Trial expired";
        }

        #endregion

        #region Vendor and user interface

        /// <summary>
        /// The purchase happens on the vendor's web site, which is not part of this code.
        /// </summary>
        public static void Buy()
        {
            LogManager.LogInfo("Purchase requested: the vendor's store is not available");
        }

        /// <summary>
        /// A trial is requested from the vendor's trial server, which is not part of this code: no trial starts.
        /// </summary>
        public static void RequestTrial()
        {
            LogManager.LogInfo("Trial requested: the vendor's trial server is not available");
        }

        public static void ShowFeatureNotSupported(string message)
        {
            Kernel.UIService.ShowFeatureNotSupported(message);
        }

        public static void ShowFreeUpgradePeriodOver()
        {
            LogManager.LogInfo("The free upgrade period is over");
        }

        /// <summary>
        /// The registration dialog belongs to the user interface; without it the application stays unregistered.
        /// </summary>
        /// <returns>Whether the application is now registered.</returns>
        public static bool ShowRegisterEnterprise(bool closeOnCancel)
        {
            return IsEnterpriseEdition;
        }

        public static bool ShowRegisterFree()
        {
            return IsRegisteredFree;
        }

        #endregion
    }
}
