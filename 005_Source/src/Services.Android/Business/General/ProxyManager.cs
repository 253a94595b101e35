/*
 * Applies the saved default proxy option to outgoing HTTP objects: WebRequest, WebClient and SOAP
 * client proxies. Each ApplyProxy overload reads ProxySettingType from
 * OptionManager.Options.DefaultProxy. Depending on that value it installs the system proxy,
 * installs a proxy built from the saved address, port and bypass list, or only turns on default
 * credentials, and any other value leaves the object untouched. Both proxy builders attach
 * credentials from GetProxyCredentials. Exceptions raised while applying are logged at debug level
 * and swallowed, so callers go on with whatever proxy state the object already had.
 */
using Daldevel.RemoteDesktopManager.Managers;
using System;
using System.Net;
using System.Web.Services.Protocols;

namespace Daldevel.RemoteDesktopManager.Business
{
    public static class ProxyManager
    {
        public static void ApplyProxy(WebRequest request)
        {
            if (request == null)
            {
                return;
            }

            try
            {
                switch (OptionManager.Options.DefaultProxy.ProxySettingType)
                {
                    case ProxySettingType.WindowSettings:
                        request.Proxy = GetDefaultWebProxy();
                        request.UseDefaultCredentials = true;
                        break;
                    // Setting keeps the request's current Proxy and only makes it send the default
                    // credentials.
                    case ProxySettingType.Setting:
                        request.UseDefaultCredentials = true;
                        break;
                    case ProxySettingType.Custom:
                        request.Proxy = GetCustomWebProxy();
                        break;
                }
            }
            catch (Exception ex)
            {
                // A failure here is not rethrown, so the request is still used, with any
                // assignment made before the exception left in place.
                LogManager.LogDebug(ex);
            }
        }

        public static void ApplyProxy(WebClient client)
        {
            if (client == null)
            {
                return;
            }

            try
            {
                switch (OptionManager.Options.DefaultProxy.ProxySettingType)
                {
                    case ProxySettingType.WindowSettings:
                        client.Proxy = GetDefaultWebProxy();
                        client.UseDefaultCredentials = true;
                        break;
                    case ProxySettingType.Setting:
                        client.UseDefaultCredentials = true;
                        break;
                    case ProxySettingType.Custom:
                        client.Proxy = GetCustomWebProxy();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
            }
        }

        public static void ApplyProxy(HttpWebClientProtocol webServices)
        {
            if (webServices == null)
            {
                return;
            }

            try
            {
                switch (OptionManager.Options.DefaultProxy.ProxySettingType)
                {
                    // SOAP clients never have UseDefaultCredentials changed here, and Setting
                    // falls through to default and does nothing for them.
                    case ProxySettingType.WindowSettings:
                        webServices.Proxy = GetDefaultWebProxy();
                        break;
                    case ProxySettingType.Custom:
                        webServices.Proxy = GetCustomWebProxy();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
            }
        }

        public static IWebProxy GetCustomWebProxy()
        {
            IWebProxy proxy;
            string[] bypassList = null;
            string hostname = BusinessHelper.AddPortToHost(OptionManager.Options.DefaultProxy.Address, OptionManager.Options.DefaultProxy.Port);

            // Entries are split on ';' with StringSplitOptions.None, so empty entries are kept:
            // "a;;b" gives three entries, one of them empty.
            if (!string.IsNullOrEmpty(OptionManager.Options.DefaultProxy.BypassList))
            {
                bypassList = OptionManager.Options.DefaultProxy.BypassList.Split(new[] { ";" }, StringSplitOptions.None);
                // BypassOnLocal and the bypass list are passed straight to WebProxy, which decides
                // per destination whether to skip the proxy.
                proxy = new WebProxy(hostname, OptionManager.Options.DefaultProxy.BypassOnLocal, bypassList);
            }
            else
            {
                proxy = new WebProxy(hostname, OptionManager.Options.DefaultProxy.BypassOnLocal);
            }

            // Credentials are set in both branches, so the custom proxy always has either the
            // saved account or the default network credentials.
            proxy.Credentials = GetProxyCredentials();

            return proxy;
        }

        public static IWebProxy GetDefaultWebProxy()
        {
            // Takes the proxy configured in the operating system, then replaces its credentials
            // with the ones chosen from the options.
            IWebProxy proxy = WebRequest.GetSystemWebProxy();
            proxy.Credentials = GetProxyCredentials();
            return proxy;
        }

        private static NetworkCredential GetProxyCredentials()
        {
            NetworkCredential credentials;

            // When UseSpecificCredential is set, a new NetworkCredential is built from the saved
            // user name, domain and password on every call.
            if (OptionManager.Options.DefaultProxy.UseSpecificCredential)
            {
                credentials = new NetworkCredential();
                credentials.UserName = OptionManager.Options.DefaultProxy.UserName;
                credentials.Domain = OptionManager.Options.DefaultProxy.Domain;
                credentials.Password = OptionManager.Options.DefaultProxy.Password;
            }
            else
            {
                // Otherwise the credentials of the current security context are used.
                credentials = CredentialCache.DefaultNetworkCredentials;
            }

            return credentials;
        }
    }
}
