/*
 * Exposes licensing and edition state from the RegistrationManager type through
 * IRegistrationService, forwarding every member and keeping no fields. The class has no access
 * modifier, so it is internal and reachable only inside its assembly. Two setters, IsFreeEdition
 * and Serial, write through to the manager, so they change what every reader sees. Two methods fix
 * an extra argument to true before forwarding, so callers cannot choose it.
 */
using System;

using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Common;
using Daldevel.RemoteDesktopManager.Services;

using Daldevel.RemoteDesktopManager.Services.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    class RegistrationService : IRegistrationService
    {
        public string ServiceName => k.a(10386);

        public string CurrentEditionLabel
        {
            get { return RegistrationManager.CurrentEditionLabel; }
        }

        public string EnterpriseLabel
        {
            get { return RegistrationManager.EnterpriseLabel; }
        }

        public int FreeRegistrationDaysLeft
        {
            get { return RegistrationManager.FreeRegistrationDaysLeft; }
        }

        public bool IsBeta
        {
            get { return RegistrationManager.IsBeta; }
        }

        public bool IsEnterpriseEdition
        {
            get { return RegistrationManager.IsEnterpriseEdition; }
        }

        public bool IsFreeEdition
        {
            get { return RegistrationManager.IsFreeEdition; }
            // Writes through to the manager; there is no local copy to keep in sync.
            set { RegistrationManager.IsFreeEdition = value; }
        }

        public bool IsReady
        {
            get { return RegistrationManager.IsReady; }
        }

        public bool IsRegisteredFree
        {
            get { return RegistrationManager.IsRegisteredFree; }
        }

        public bool IsRegisteredJump
        {
            get { return RegistrationManager.IsRegisteredJump; }
        }

        public bool IsTrial
        {
            get { return RegistrationManager.IsTrial; }
        }

        public bool IsTrialExpired
        {
            get { return RegistrationManager.IsTrialExpired; }
        }

        public string Serial
        {
            get { return RegistrationManager.Serial; }
            // Assigning a serial here stores it in the manager directly; this class makes no check
            // on the value before it is stored.
            set { RegistrationManager.Serial = value; }
        }

        public int TrialRemainingDays
        {
            get { return RegistrationManager.TrialRemainingDays; }
        }

        public DateTime? UpgradeExpiration
        {
            get { return RegistrationManager.UpgradeExpiration; }
        }

        public void Buy()
        {
            RegistrationManager.Buy();
        }

        /// <summary>
        /// Returns the manager's boolean unchanged. This class adds no caching, so each call asks
        /// the manager again.
        /// </summary>
        public bool CanUpdate()
        {
            return RegistrationManager.CanUpdate();
        }

        /// <summary>
        /// Always passes true as the manager's flag, so every call through this service uses that
        /// mode.
        /// </summary>
        public RegistrationError CheckRegistration()
        {
            return RegistrationManager.CheckRegistration(true);
        }

        public string GetEditionLabel(ApplicationEdition edition)
        {
            return RegistrationManager.GetEditionLabel(edition);
        }

        /// <summary>
        /// Likewise fixes the manager's second argument to true for every serial passed in.
        /// </summary>
        public DateTime? GetExpirationDateFromSerial(string registrationSerial)
        {
            return RegistrationManager.GetExpirationDateFromSerial(registrationSerial, true);
        }

        public string GetExpirationLabel()
        {
            return RegistrationManager.GetExpirationLabel();
        }

        /// <summary>
        /// Unlike the parameterless overload, the date and subscription flag come from the caller,
        /// and the date may be null.
        /// </summary>
        public string GetExpirationLabel(DateTime? date, bool isSubscription)
        {
            return RegistrationManager.GetExpirationLabel(date, isSubscription);
        }

        public string GetTrialRemainingDaysLabel()
        {
            return RegistrationManager.GetTrialRemainingDaysLabel();
        }

        public bool IsValidLicense(string serial)
        {
            return RegistrationManager.IsValidLicense(serial);
        }

        public void RequestTrial()
        {
            RegistrationManager.RequestTrial();
        }

        public void ShowFreeUpgradePeriodOver()
        {
            RegistrationManager.ShowFreeUpgradePeriodOver();
        }

        public bool ShowRegisterEnterprise(bool closeOnCancel, bool focusJump = false)
        {
            return RegistrationManager.ShowRegisterEnterprise(closeOnCancel);
        }

        public bool ShowRegisterFree()
        {
            return RegistrationManager.ShowRegisterFree();
        }

        /// <summary>
        /// Returns the manager's result directly; nothing is remembered between calls.
        /// </summary>
        public bool ValidateEnterprise()
        {
            return RegistrationManager.ValidateEnterprise();
        }
    }
}
