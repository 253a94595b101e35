/*
 * Builds web addresses that carry login data and opens them in a browser by starting an external
 * process. InsertBasicAuthentication rewrites a URL to embed a user name, optional domain and
 * password. OpenBrowser picks the launcher command for the chosen browser, checks that the browser
 * is installed, and starts it with the normalized URL. The shorter overloads all funnel into the
 * five-argument OpenBrowser with no connection, so they never get a ConnectionResult back.
 */
using System;
using System.Diagnostics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class WebBrowserService : IWebBrowserService
    {
        public string ServiceName => "WebBrowserService";
        private const string Firefox = "Firefox";
        private const string GoogleChrome = "Google Chrome";
        private const string Opera = "Opera";
        private const string Safari = "Safari";

        #region IWenBrowserService Member

        public string ExtractUrl(string url)
        {
            return WebBrowserManager.ExtractUrl(url);
        }

        public string InsertBasicAuthentication(string url, string userName, string domain, string password, bool urlEncode)
        {
	        // Without both a user name and a password there is nothing to embed, so the URL comes
	        // back as given.
	        if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
	        {
		        return url;
	        }

	        Uri uri;

	        try
	        {
		        uri = new Uri(url);

	        }
	        catch (UriFormatException e)
	        {
		        Kernel.LogService.LogError(e);
		        return url;
	        }
	        

	        // when encoding both username and password, if it's not done, it does 2 weird conversion of the string which result in to be different from the original.
	        if (urlEncode || string.IsNullOrEmpty(domain) == false)
	        {
		        if (string.IsNullOrEmpty(domain) == false)
		        {
			        userName = domain + "\\" + userName;
		        }

		        url = String.Format(
			        "{0}://{1}:{2}@{3}",
			        uri.Scheme,
			        System.Web.HttpUtility.UrlEncode(userName),
			        System.Web.HttpUtility.UrlEncode(password),
			        uri.Host
		        );
	        }
	        else
	        {
		        url = String.Format(
			        "{0}://{1}:{2}@{3}",
			        uri.Scheme,
			        userName,
			        password,
			        uri.Host
		        );
	        }


	        //Http Url with not default port
	        if (uri.IsDefaultPort == false)
	        {
		        url += ":" + uri.Port.ToString();
	        }

			url += uri.PathAndQuery;

			return url;
        }

		public ConnectionResult OpenBrowser(string url)
		{
			// Because connection is null, this overload returns null whether or not the browser
			// starts.
			return this.OpenBrowser(null, null, url, OptionManager.Options.DefaultWebBrowserApplication, OpenConnectionMode.Normal);
		}

		public ConnectionResult OpenBrowser(string url, WebBrowserApplication application)
		{
			return this.OpenBrowser(null, null, url, application, OpenConnectionMode.Normal);
		}

        /// <summary>
        /// Returns null for an empty URL, a missing browser, any exception, or a null connection; a
        /// ConnectionResult comes back only with a connection and a started process.
        /// </summary>
        public ConnectionResult OpenBrowser(Connection connection, WebConnection webConnection, string url, WebBrowserApplication webBrowserApplication, OpenConnectionMode openConnectionMode)
        {
            if (String.IsNullOrEmpty(url))
            {
                return null;
            }

            try
            {
                #region Args for application

                // Used for Default and for any browser value not listed below.
                string app = "xdg-open";

                string browserArgs;
                switch (webBrowserApplication)
                {
                    // Safari is launched by name with no installation check, unlike the next three
                    // cases.
                    case WebBrowserApplication.Safari:
                        app = "open";
                        browserArgs = "-a " + Safari + " --args ";
                        break;
                    case WebBrowserApplication.Chrome:
                        string path = Kernel.InstallationPathService.GetFullPathForApplication("Google Chrome");

				        // An empty or whitespace-only path, or one containing the "No installation
				        // path" text, counts as not installed; the user is told and nothing is
				        // started.
				        if (string.IsNullOrEmpty(path) || path.Trim().Length == 0 || path.Contains("No installation path"))
				        {
				            UIService.ShowErrorMessage(string.Format(MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, "Google Chrome"), false);
				            return null;
				        }

				        app = "open";
				        browserArgs = "-a \"" + "Google Chrome" + "\" --args ";
                        break;
                    case WebBrowserApplication.Firefox:
                        path = Kernel.InstallationPathService.GetFullPathForApplication("Firefox");

				        if (string.IsNullOrEmpty(path) || path.Trim().Length == 0 || path.Contains("No installation path"))
				        {
					        UIService.ShowErrorMessage(string.Format(MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, "Firefox"), false);
				            return null;
				        }

				        app = "open";
				        browserArgs = "-a \"" + "Firefox" + "\" --args ";
                        break;
                    case WebBrowserApplication.Opera:
                        path = Kernel.InstallationPathService.GetFullPathForApplication("Opera");

				        if (string.IsNullOrEmpty(path) || path.Trim().Length == 0 || path.Contains("No installation path"))
				        {
					        UIService.ShowErrorMessage(string.Format(MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, "Opera"), false);
				            return null;
				        }

				        app = "open";
				        browserArgs = "-a \"" + "Opera" + "\" --args ";
                        break;
                    default:
                        browserArgs = string.Empty;
                        break;
                }
                #endregion
                var uriBuilder = new UriBuilder(url);
                
		        // The browser flags and the address go in one argument string; after --args the
		        // URL reaches the browser itself rather than the launcher.
		        var processStart = Process.Start(app, browserArgs + uriBuilder.Uri.AbsoluteUri);
                if (connection != null)
                {
                    return new ConnectionResult(ConnectionType.WebBrowser, connection, openConnectionMode, processStart);
                }
                return null;
            }
            catch (Exception ex)
            {
                Kernel.LogService.LogInfo(ex.ToString());
                UIService.ShowErrorMessage(string.Format(MsgResources.UnableToExecuteTheWebBrowserX, url), false);
            }

            return null;
        }

	    public ConnectionResult OpenBrowserDefault(string url)
	    {
			return this.OpenBrowser(null, null, url, WebBrowserApplication.Default, OpenConnectionMode.Normal);
	    }

	    #endregion
    }
}
