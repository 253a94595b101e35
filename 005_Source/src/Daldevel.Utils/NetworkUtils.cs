using System;
using System.Net;
using System.Text.RegularExpressions;

namespace Daldevel.Utils
{
    /// <summary>
    /// Network helpers.
    /// </summary>
    public static class NetworkUtils
    {
        private static readonly Regex IPv4Regex = new Regex(@"\b(?:\d{1,3}\.){3}\d{1,3}\b", RegexOptions.Compiled);

        /// <summary>
        /// The service that answers a page holding the public address of the caller.
        /// </summary>
        public static string PublicIPAddressServiceUrl { get; set; } = "http://checkip.dyndns.org/";

        /// <summary>
        /// The public address of this machine as seen by the service; null when it cannot be reached.
        /// </summary>
        public static string GetPublicIPAddress()
        {
            try
            {
                using (var client = new WebClient())
                {
                    var match = IPv4Regex.Match(client.DownloadString(PublicIPAddressServiceUrl));
                    return match.Success && IPAddress.TryParse(match.Value, out _) ? match.Value : null;
                }
            }
            catch (WebException)
            {
                return null;
            }
        }
    }
}
