/*
 * Builds campaign-tagged links on the tracking site and opens them through an Android view intent,
 * and reports application usage once per process by loading an analytics page in a hidden WebView.
 * OpenUrl rewrites a URL through CreateUrl before passing it to OpenUrlImpl, while
 * OpenUrlNoTracking passes it on unchanged. Both log the error and show a message if opening
 * throws. TrackApplication uses the lazily created WebView and a static flag that blocks repeat
 * calls, and it skips the report when analytics are disabled in the options.
 */
using System;
using System.Web;
using Android.Content;
using Android.Content.PM;
using Daldevel.RemoteDesktopManager.Services;
using Android.Webkit;
using Daldevel.Utils.Android;


namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class TrackingManager
    {
        public static readonly string CampaignAbout = "about";
        public static readonly string CampaignCheckUpdate = "checkupdate";
        public static readonly string CampaignDefault = "auto";
        public static readonly string CampaignEnterpriseOnly = "ent";
        public static readonly string CampaignHelp = "help";
        public static readonly string CampaignInfo = "info";
        public static readonly string CampaignRDMO = "rdmo";
        public static readonly string CampaignRDMS = "rdms";
        public static readonly string CampaignRegistration = "registration";
        public static readonly string CampaignSessionAddOnManager = "session_add_on_manager";
        public static readonly string CampaignSessionScriptToolManager = "session_script_manager";
        public static readonly string CampaignTaskbar = "taskbar";


        /// <summary>
        /// Set before the request is sent, so a failed navigation is not retried later in the
        /// process.
        /// </summary>
        static bool _isTrackingDone = false;

        private static WebView _webview;
        private static WebView TrackingWebView
        {
            get
            {
                // Created on first use for the current activity and reused for every later
                // tracking request.
                if (_webview == null)
                {
                    _webview = new WebView(ApplicationUtils.CurrentActivity);
                    _webview.SetWebViewClient(new WebViewClient());
                }
                return _webview;
            }
        }

        #region Url Methods

        public static string CreateUrl(string url)
        {
            return CreateUrl(url, CampaignDefault);
        }

        public static string CreateUrl(string url, string campaign)
        {
            // A null campaign falls back to "auto".
            campaign = campaign ?? CampaignDefault;
            string[] subdomains = null;
            if (url.Contains("://"))
            {
                subdomains = url.Split(new string[] { "://" }, StringSplitOptions.None);
            }
            
            string protocol = subdomains != null ? subdomains[0] : url;
            string bare = subdomains != null ? "/" + subdomains[1] : string.Empty;
            
            return string.Format("{0}://rdm.{2}{3}?campaign={1}", protocol, campaign, ApplicationManager.Descriptor.TrackingWebSite, bare);
        }

        public static void OpenUrl(string url)
        {
            OpenUrl(url, null);
        }

        public static void OpenUrl(string url, string campaign)
        {
            // Null or empty input returns before CreateUrl, whose Contains call would throw on
            // null.
            if (string.IsNullOrEmpty(url))
                return;

            url = CreateUrl(url, campaign);

            try
            {
                OpenUrlImpl(url);
            }
            catch (System.Exception e2)
            {
                LogManager.LogSilentError(e2);
                Daldevel.RemoteDesktopManager.Kernel.UIService.ShowErrorMessage(Daldevel.RemoteDesktopManager.Properties.MsgResources.UnableToOpenTheUrl + url, false);
            }
        }

        public static void OpenUrlNoTracking(string url)
        {
            if (string.IsNullOrEmpty(url))
                return;

            try
            {
                OpenUrlImpl(url);
            }
            catch (System.Exception e2)
            {
                LogManager.LogSilentError(e2);
                Daldevel.RemoteDesktopManager.Kernel.UIService.ShowErrorMessage(Daldevel.RemoteDesktopManager.Properties.MsgResources.UnableToOpenTheUrl + url, false);
            }
        }



        #endregion

        #region Application tracking methods

        public static void TrackApplication()
        {
            // Returns before the flag is set, so turning analytics back on later in the same
            // process still allows one report.
            if ( OptionManager.Options.DisableAnalytics)
                return;

            if (_isTrackingDone)
                return;

            _isTrackingDone = true;

            try
            {
                // The enterprise edition loads the track_free page and other editions load
                // track_homeuser. Both pass the product version and the tracking code as query
                // values.
                var urlStr = RegistrationManager.IsEnterpriseEdition ? 
                    string.Format("http://rdm360.{2}/analytics/track_free.php?code={0}&trackingcode={1}", ApplicationManager.Descriptor.LicenseProductVersion, ApplicationManager.Descriptor.TrackingCode, ApplicationManager.Descriptor.TrackingWebSite) : 
                    string.Format("http://rdm360.{2}/analytics/track_homeuser.php?code={0}&trackingcode={1}", ApplicationManager.Descriptor.LicenseProductVersion, ApplicationManager.Descriptor.TrackingCode, ApplicationManager.Descriptor.TrackingWebSite);

              
                TrackingWebView.Navigate(urlStr);
            }
            catch (System.Exception e2)
            {
                // Failures are only logged at debug level, and the user sees nothing.
                LogManager.LogDebug(e2, false);
            }
        }

        #endregion

        #region Private Methods

        private static void OpenUrlImpl(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                return;

            if ((url.StartsWith("http://", System.StringComparison.InvariantCultureIgnoreCase) == false && url.StartsWith("https://", System.StringComparison.InvariantCultureIgnoreCase) == false))
                url = "http://" + url;

            Android.Net.Uri uri = Android.Net.Uri.Parse(url);
            Intent intent = new Intent(Intent.ActionView, uri);
            Android.Support.V4.App.FragmentActivity activity = ApplicationUtils.CurrentActivity;
            // If there is no current activity, or no installed app can handle the intent, the
            // method returns without throwing, so the callers' error message is not shown.
            if (activity != null)
            {
                PackageManager packageManager = activity.PackageManager;
                if (intent.ResolveActivity(packageManager) != null)
                {
                    activity.StartActivity(intent);
                }
            }
        }
        #endregion
    }
}
