using RemoteDesktopManager.AddOn.Common;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Widget;
using ARSoft.Tools.Net.Dns;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Uri = Android.Net.Uri;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class PingService : IPingService
    {
        /// <summary>
        /// Gets the local IP.
        /// </summary>
        /// <value>The local IP.</value>
        public string LocalIP => PingManager.LocalIP;

        /// <summary>
        /// Resolves the hostname and convert it to an IPv4 or IPv6 address.
        /// </summary>
        /// <param name="hostname">The hostname.</param>
        public string ResolveHostIP(string hostname)
        {
            return ResolveHostIPWithTimeout(hostname, 1300);
        }

        /// <summary>
        /// Resolves the host ip with timeout.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="msTimeout">The ms timeout.</param>
        public string ResolveHostIPWithTimeout(string host, int msTimeout)
        {
            Task<string> resolutionTask = Task.Run(() =>
            {
                string resolvedHost = ResolveHostname(host) ?? host;
                return resolvedHost;
            });

            if (resolutionTask.Wait(msTimeout))
                return resolutionTask.Result ?? host;
            else
                return host; //couldn't get the results fast enough
        }

        /// <summary>
        /// Resolves the hostname and convert it to an IPv4 or IPv6 address.
        /// </summary>
        /// <param name="hostname">The hostname.</param>
        public string ResolveHostname(string hostname)
        {
            if (hostname.ToLowerInvariant() == ".local")
            {
                return hostname;
            }
            string ret = null;
            try
            {
                IPAddress newIP;

                //If the parsing fails we are on DNS interpretation
                if (IPAddress.TryParse(hostname, out newIP))
                {
                    //it's an IP just return it.
                    return newIP.ToString();
                }
                else
                {
                    IPHostEntry ipEntry = null;
                    try
                    {
                        ipEntry = Dns.GetHostEntry(hostname);

                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);

                    }
                    if (ipEntry != null)
                    {
                        if (ipEntry.AddressList.Length != 0)
                        {
                            return ipEntry.AddressList[0].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Log.Error("PingService", ex.Message);
                Console.WriteLine(ex.StackTrace);
                Log.Error("PingService", ex.StackTrace);
                return ret;
            }

            var results = new LlmnrClient().Resolve(hostname).ToArray();

            if (results.Length < 1)
                return null;

            if (results[0].AnswerRecords.Count < 1)
                return null;

            ARecord arecord = results[0].AnswerRecords[0] as ARecord;

            if (arecord == null)
                return null;

            return arecord.Address.ToString();
        }

        /// <summary>
        /// Wakes up the host (computer)
        /// </summary>
        /// <returns><c>true</c>, if up was waked, <c>false</c> otherwise.</returns>
        /// <param name="connection">Connection.</param>
        public bool WakeUp(Connection connection)
        {
            return PingManager.WakeUp(connection);
        }

        public string ServiceName => AddOnConstants.ServiceNamePingService;
    }
}
