/*
 * Exposes TrackingManager's campaign identifiers and URL opening through ITrackingService. Each
 * property reads the manager on every access rather than caching a value. Both OpenUrl overloads
 * forward directly to the manager, one with a campaign and one without.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class TrackingService : ITrackingService
    {
        /// <summary>
        /// Each Campaign property is a pass-through read, so any change to the manager's value is
        /// seen at the next access.
        /// </summary>
        public string CampaignAbout => TrackingManager.CampaignAbout;

        public string CampaignCheckUpdate => TrackingManager.CampaignCheckUpdate;

        public string CampaignDefault => TrackingManager.CampaignDefault;

        public string CampaignEnterpriseOnly => TrackingManager.CampaignEnterpriseOnly;

        public string CampaignHelp => TrackingManager.CampaignHelp;

        public string CampaignInfo => TrackingManager.CampaignInfo;

        public string CampaignRDMO => TrackingManager.CampaignRDMO;

        public string CampaignRDMS => TrackingManager.CampaignRDMS;

        public string CampaignRegistration => TrackingManager.CampaignRegistration;

        public string CampaignSessionAddOnManager => TrackingManager.CampaignSessionAddOnManager;

        public string CampaignSessionScriptToolManager => TrackingManager.CampaignSessionScriptToolManager;

        public string CampaignTaskbar => TrackingManager.CampaignTaskbar;

        public string ServiceName => "Tracking Service";

        public void OpenUrl(string url)
        {
            TrackingManager.OpenUrl(url);
        }

        /// <summary>
        /// Passes the campaign along with the URL, so the manager receives both in a single call.
        /// </summary>
        public void OpenUrl(string url, string campaign)
        {
            TrackingManager.OpenUrl(url, campaign);
        }

    }
}
