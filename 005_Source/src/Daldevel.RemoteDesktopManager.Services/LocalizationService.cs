/*
 * Exposes culture data and localized strings through the localization service interface. Every
 * property is evaluated on each read against LocalizationManager or the UI resources, so a culture
 * change in the manager shows up at the next access, and the methods pass their arguments straight
 * to the manager.
 */
using System.Globalization;
using Daldevel.RemoteDesktopManager.Localizations;
using LocalizationManager = global::Daldevel.RemoteDesktopManager.Managers.LocalizationManager;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class LocalizationService : ILocalizationService
    {
        /// <summary>
        /// Read from UIResources.lblUnknown, not from LocalizationManager.Resources like the four
        /// message strings below.
        /// </summary>
        public string CreatedByUnknown => RemoteDesktopManager.Properties.UIResources.lblUnknown;

        public CultureInfo InitialCultureInfo => LocalizationManager.InitialCultureInfo;

        public CultureInfo OriginalCultureInfo => LocalizationManager.OriginalCultureInfo;

        public string ServiceName => "Localization";

        public LocalizationSource Source => LocalizationManager.Source;

        public string UnableToConnectSonicWallVPN => LocalizationManager.Resources.UnableToConnectSonicWallVPN;

        public string UnableToDisconnectSonicWallVPN => LocalizationManager.Resources.UnableToDisconnectSonicWallVPN;

        public string UnableToOpenCommunicationSessionContinue => LocalizationManager.Resources.UnableToOpenCommunicationSessionContinue;

        public string UnableToOpenVPNContinue => LocalizationManager.Resources.UnableToOpenVPNContinue;

        public CultureInfo CreateCultureInfo(string language)
        {
            return LocalizationManager.CreateCultureInfo(language);
        }

        public string GetEnumText<T>(T enumValue)
        {
            return LocalizationManager.GetEnumText<T>(enumValue);
        }

        public string GetYesNo(bool value)
        {
            return LocalizationManager.GetYesNo(value);
        }
    }
}
