/*
 * Builds the sign-in context for the cloud login and creates web API clients for a cloud data
 * source. CreateAuthenticationContext picks an authentication browser and wraps it when the legacy
 * login option is on. It then takes the authority, redirect URI, client ID and scopes from
 * GetLoginParameters. GetLoginParameters picks one of two parameter sets from the machine type and
 * the configured server URL. The two CreateWebClient overloads build a client for a data source
 * and set the user name it starts with.
 */
using System;
using System.Linq;
using Daldevel.IdentityModel;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.RDMOProxy;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class CloudManager
    {
		/// <summary>
		/// Options are read again on each call, so a change to the legacy login setting applies to
		/// the next context created.
		/// </summary>
		public static DaldevelAuthenticationContext CreateAuthenticationContext()
		{
			IDaldevelAuthenticationBrowser authenticationBrowser = ServicesManager.LucidService.GetLucidAuthenticationWindow();
			// Stays the unwrapped browser unless the legacy option is set.
			IDaldevelAuthenticationBrowser selectedAuthenticationBrowser = authenticationBrowser;

			if(OptionManager.Options.UseLegacyLoginMethod)
			{
				// The decorator is given the original browser, so it wraps that browser instead of
				// replacing it.
				selectedAuthenticationBrowser = new Daldevel.Cloud.ApiWrapper.LucidDecorator(authenticationBrowser);
			}

			DaldevelLoginAuthenticationParameters authenticationParameters = GetLoginParameters();

			return new DaldevelAuthenticationContext(selectedAuthenticationBrowser, authenticationParameters.Authority, authenticationParameters.RedirectUri, authenticationParameters.ClientID, authenticationParameters.Scope);
		}
		
		/// <summary>
		/// The setters are internal, so code outside this assembly can read these values but not
		/// set them.
		/// </summary>
		public class DaldevelLoginAuthenticationParameters
		{
			public string Authority { get; internal set; }
			public string ClientID { get; internal set; }
			public string RedirectUri { get; internal set; }
			public string[] Scope { get; internal set; }
		}
		
		/// <summary>
		/// A development set is returned only on a development computer whose configured server URL
		/// contains the given host string. Every other case gets the production set, including a
		/// development computer with any other URL and any machine that is not a development
		/// computer.
		/// </summary>
		public static DaldevelLoginAuthenticationParameters GetLoginParameters()
		{
			if(SystemManager.IsDevelopmentComputer)
			{
				if(OptionManager.Options.RDMOUrl.Contains(@"tenant1.portal.example"))
				{
					return GetDvlsDevelopmentAppAuthenticationParameters();
				}
				else
				{
					return GetProductionAuthenticationParameters();
				}
			}
			else
			{
                return GetProductionAuthenticationParameters();
			}
		}
		
		/// <summary>
		/// A new instance is built on each call, so a caller can change the returned object without
		/// affecting later calls. The authority, redirect URI and five scopes are the same as in
		/// the production set; only the client ID differs.
		/// </summary>
		private static DaldevelLoginAuthenticationParameters GetDvlsDevelopmentAppAuthenticationParameters()
		{
			var dvlsDevelopmentAppAuthenticationParameters = new DaldevelLoginAuthenticationParameters()
                                                              {
                                                                  ClientID = "YOUR_DEVELOPMENT_CLIENT_ID",
                                                                  Authority = ManagerAuthenticationHelper.Authority,
                                                                  RedirectUri = "https://localhost/code",
                                                                  Scope = new[]
                                                                  {
                                                                      @"https://api.vendor.example/daldevel_cloud_api_read_share_resolve",
                                                                      @"https://api.vendor.example/user_impersonation",
                                                                      @"https://api.vendor.example/vault_api_write",
                                                                      @"https://api.vendor.example/vault_api_share_folder",
                                                                      @"https://api.vendor.example/vault_api_share_entry"
                                                                  }
                                                              };

            return dvlsDevelopmentAppAuthenticationParameters;
		}

        /// <summary>
        /// The authority comes from the shared helper, so both parameter sets follow any change
        /// made there.
        /// </summary>
        private static DaldevelLoginAuthenticationParameters GetProductionAuthenticationParameters()
		{
			var rdmDevelopmentAppAuthenticationParameters = new DaldevelLoginAuthenticationParameters()
			{
				ClientID = "YOUR_PRODUCTION_CLIENT_ID",
				Authority = ManagerAuthenticationHelper.Authority,
				RedirectUri = "https://localhost/code",
				Scope = new[]
                        {
                            @"https://api.vendor.example/daldevel_cloud_api_read_share_resolve",
                            @"https://api.vendor.example/user_impersonation",
							@"https://api.vendor.example/vault_api_write",
							@"https://api.vendor.example/vault_api_share_folder",
							@"https://api.vendor.example/vault_api_share_entry"
						}
			};

			return rdmDevelopmentAppAuthenticationParameters;
		}

		/// <summary>
		/// Builds the client from the data source, then sets its initial user name; nothing else is
		/// configured here.
		/// </summary>
		public static RDMOWebApiClient CreateWebClient(ICloudDataSource dataSource, string userName)
		{
			var client = new RDMOWebApiClient(dataSource);
			client.InitialUserName = userName;

			return client;
		}

		/// <summary>
		/// Overload resolution picks this method when the argument is typed as this data source
		/// class; its steps are the same as the other overload's.
		/// </summary>
		public static RDMOWebApiClient CreateWebClient(RDMOConnectionDataSource dataSource, string userName)
		{
			var client = new RDMOWebApiClient(dataSource);
			client.InitialUserName = userName;

			return client;
		}
    }
}
