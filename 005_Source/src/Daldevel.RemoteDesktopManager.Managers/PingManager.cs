/*
 * Checks network state and host reachability on Android, and sends Wake-on-LAN packets. A
 * reachability check for a Connection runs through IsOnline: the connection becomes an
 * IsOnlineParameter, its port picks the method, and the work goes to a shell ping retried
 * PacketCount times (IsOnlineByPing) or to a timed socket connect (IsOnlineByTcpSocket). Each
 * result is stored under the connection ID in a locked cache, which GetIsOnlineResult reads later
 * without probing again. The connectivity and Wi-Fi services, the host name and the public address
 * are fetched lazily and kept in static fields shared by every caller. Many members turn failures
 * into false, null or empty results and log them rather than throw.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.Net.Wifi;
using Core;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Java.Net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class PingManager
    {
        /// <summary>
        /// Wi-Fi link speed as reported by WifiInfo.LinkSpeed, which Android gives in Mbps. It is 0
        /// whenever either system service is unavailable or the active network is not Wi-Fi, so a
        /// mobile or wired link always reads as 0.
        /// </summary>
        public static int Bandwidth
        {
            get
            {
                int bandwidth = 0;

                if (DeviceConnectivityManager != null && DeviceWifiManager != null && DeviceConnectionType == ConnectivityType.Wifi)
                {
                    bandwidth = DeviceWifiManager.ConnectionInfo.LinkSpeed;
                }

                return bandwidth;
            }
        }

        /// <summary>
        /// Type of the active network. Dummy is returned as a sentinel when the connectivity
        /// service or the active network is missing, so callers comparing against Wifi or Mobile
        /// simply get no match.
        /// </summary>
        public static ConnectivityType DeviceConnectionType
        {
            get
            {
                if (DeviceConnectivityManager == null || DeviceConnectivityManager.ActiveNetworkInfo == null)
                {
                    return ConnectivityType.Dummy;
                }

                return DeviceConnectivityManager.ActiveNetworkInfo.Type;
            }
        }

        private static ConnectivityManager deviceConnectivityManager;

        /// <summary>
        /// Lazily fetches the connectivity service and keeps it. On an exception it shows a
        /// permission-related error and returns null without storing anything, so every later
        /// access tries again and may show the message again.
        /// </summary>
        public static ConnectivityManager DeviceConnectivityManager
        {
            get
            {
                try
                {
                    return deviceConnectivityManager ?? (deviceConnectivityManager = (ConnectivityManager)Application.Context.ApplicationContext.GetSystemService(Context.ConnectivityService));
                }
                catch (Exception)
                {
                    UIService.ShowErrorMessage(MsgResources.UnableGetConnectedStateDoYouHaveACCESS_NETWORK_STATEPermission);
                    return null;
                }
            }
        }

        private static WifiManager deviceWifiManager;

        /// <summary>
        /// Same lazy pattern as DeviceConnectivityManager, for the Wi-Fi service. A failed lookup
        /// is not cached and shows its error on each attempt.
        /// </summary>
        public static WifiManager DeviceWifiManager
        {
            get
            {
                try
                {
                    return deviceWifiManager ?? (deviceWifiManager = (WifiManager)Application.Context.ApplicationContext.GetSystemService(Context.WifiService));
                }
                catch (Exception)
                {
                    UIService.ShowErrorMessage(MsgResources.UnableGetWIFIManagerDoYouHaveACCESS_WIFI_STATEPermission);
                    return null;
                }
            }
        }

        /// <summary>
        /// When the DisableInternetCheck option is set, this is true at once and no HTTP request is
        /// made. Otherwise it does a blocking IsUrlOnline request against a fixed public URL.
        /// </summary>
        public static bool HasActiveInternetConnection
        {
            get
            {
                return OptionManager.Options.DisableInternetCheck || IsUrlOnline("https://www.google.com");
            }
        }

        /// <summary>
        /// True only when an active network exists, is connected, and its type is Mobile or one of
        /// the MobileMms, MobileSupl, MobileDun or MobileHipri variants. Any missing service or
        /// network gives false rather than an exception.
        /// </summary>
        public static bool IsDataConnectionMobile
        {
            get
            {
                var connectionManager = DeviceConnectivityManager;

                if (connectionManager == null)
                {
                    return false;
                }

                if (connectionManager.ActiveNetworkInfo == null)
                {
                    return false;
                }

                if (connectionManager.ActiveNetworkInfo.IsConnected == false)
                {
                    return false;
                }

                ConnectivityType connectionType = connectionManager.ActiveNetworkInfo.Type;

                if (connectionType == ConnectivityType.Mobile)
                {
                    return true;
                }

                if (connectionType == ConnectivityType.MobileMms || 
                    connectionType == ConnectivityType.MobileSupl || 
                    connectionType == ConnectivityType.MobileDun || 
                    connectionType == ConnectivityType.MobileHipri)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// True only for an active network that reports itself connected. It says nothing about
        /// whether the internet or a given host can be reached; IsPortReachable and IsUrlOnline use
        /// it as a cheap first gate.
        /// </summary>
        public static bool IsNetworkAvailable
        {
            get
            {
                var connectionManager = DeviceConnectivityManager;

                if (connectionManager == null)
                {
                    return false;
                }

                NetworkInfo info = DeviceConnectivityManager.ActiveNetworkInfo;

                if (info == null)
                {
                    return false;
                }

                if (info.IsConnected == false)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// The timeout is taken in seconds: new TimeSpan(0, 0, timeout) with timeout 3 waits at
        /// most 3 s for the connect to finish.
        /// </summary>
        public static bool ExecutePortScan(string host, int port, int timeout)
        {
            bool result = false;

            using (var tcpClient = new TcpClient())
            {
                // The connect starts right away; the wait below is the only thing bounding how
                // long it may take.
                IAsyncResult asyncResult = tcpClient.BeginConnect(host, port, null, null);
                var waitHandle = asyncResult.AsyncWaitHandle;

                try
                {
                    // WaitOne returns false when the time runs out. EndConnect then still has to
                    // run on the success path, because it rethrows a failed connect (for example a
                    // refused port), which the catch turns into false.
                    if (asyncResult.AsyncWaitHandle.WaitOne(new TimeSpan(0, 0, timeout), false))
                    {
                        tcpClient.EndConnect(asyncResult);
                        result = true;
                    }
                    else
                    {
                        // On timeout the client is closed to drop the connect that is still
                        // pending.
                        tcpClient.Close();
                        result = false;
                    }
                }
                catch (Exception)
                {
                    result = false;
                }
                finally
                {
                    // The wait handle is closed in finally so it is released on every path,
                    // including an exception from EndConnect.
                    waitHandle.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Connects through TcpClientHelper with 1000 as its third argument, opens the stream, and
        /// closes the client. Reaching the end means success. Only Java or .NET socket exceptions
        /// and TimeoutException map to false; any other exception reaches the caller.
        /// </summary>
        public static bool ExecutePortScan(string host, int port)
        {
            try
            {
                TcpClientHelper helper = new TcpClientHelper(host, port, 1000);
                TcpClient tcp = helper.Connect();

                using (tcp.GetStream())
                {
                    tcp.Close();
                }
            }
            catch (Exception ex) when (ex is Java.Net.SocketException || ex is System.Net.Sockets.SocketException || ex is TimeoutException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps a connection ID to its last ConnectionIsAvailable result. It is written by
        /// IsOnline(Connection) and read by GetIsOnlineResult, always under a lock on this table
        /// because checks can finish on other threads.
        /// </summary>
        private static readonly Hashtable isOnlineCache = new Hashtable();

        /// <summary>
        /// A null connection or an empty host gives false and leaves the cache untouched. Otherwise
        /// the method is forced from the port: Port 0 or less pings, any positive port scans,
        /// whatever mode the connection itself names. The result, true or false, is then cached
        /// under the connection ID.
        /// </summary>
        public static bool IsOnline(Connection connection)
        {
            if (connection == null || string.IsNullOrEmpty(connection.Host))
            {
                return false;
            }

            IsOnlineParameter parameters = connection.ToIsOnlineParameter();
            parameters.Method = parameters.Port <= 0 ? PingConnectionMethod.Ping : PingConnectionMethod.PortScan;

            bool online = IsOnline(parameters);
            lock (isOnlineCache)
            {
                isOnlineCache[connection.ID] = online ? ConnectionIsAvailable.Online : ConnectionIsAvailable.Offline;
            }

            return online;
        }


        /// <summary>
        /// Runs a one-packet shell ping ("ping -c 1") against the resolved IP, or against the raw
        /// host when resolution gives null. It counts as reachable only if the process exits with
        /// code 0 within msTimeout. If the process has not finished in time the result is false,
        /// and the process is destroyed either way. A failure to start the process is logged and
        /// gives false.
        /// </summary>
        public static bool IsPingReachable(string host, int msTimeout = 1000)
        {
            var ip = PingService.ResolveHostIP(host)?.ToString() ?? host;
            global::Java.Lang.Process p;
            try
            {
                p = global::Java.Lang.Runtime.GetRuntime().Exec(new[] { "ping", "-c", "1", ip });
            }
            catch (Exception e)
            {
                LogManager.LogDebug(e);
                return false;
            }

            var task = p.WaitForAsync();
            task.Wait(msTimeout);
            var success = !task.IsCompleted ? false : task.Result == 0;
            p.Destroy();

            return success;
        }

        /// <summary>
        /// Same ping as IsPingReachable, but it also reports elapsed time. Milliseconds covers only
        /// the start of the process and the bounded wait, so a timed-out ping reports roughly
        /// msTimeout, such as about 1000 with the default. Unlike IsPingReachable, nothing here
        /// catches a failure to start the process.
        /// </summary>
        public static PingResult IsPingReachableStopWatch(string host, int msTimeout = 1000)
        {
            var ip = PingService.ResolveHostIP(host)?.ToString() ?? host;

            var stopWatch = new Stopwatch();
            stopWatch.Start();
            var p = global::Java.Lang.Runtime.GetRuntime().Exec(new[] { "ping", "-c", "1", ip });
            var task = p.WaitForAsync();
            task.Wait(msTimeout);
            int msCounter = (int)stopWatch.ElapsedMilliseconds;

            stopWatch.Reset();

            bool ok = (!task.IsCompleted ? false : task.Result == 0);
            p.Destroy();

            return new PingResult(ip, ok, msCounter);
        }


        /// <summary>
        /// Checks that a TCP connection to host:port can be opened. Empty addresses and a device
        /// with no connected network give false without touching the network.
        /// </summary>
        public static async Task<bool> IsPortReachable(string host, int port = 80, int msTimeout = 1000)
        {
            var hostAddr = PingService.ResolveHostIP(host)?.ToString() ?? host;

            if(string.IsNullOrEmpty(hostAddr) || !PingManager.IsNetworkAvailable)
            {
                return false;
            }

            return await Task.Run(async () =>
            {
                // Building an InetSocketAddress from a string may do name resolution, so it runs
                // in its own task and is bounded by msTimeout. The connect below gets another
                // msTimeout, so the worst case is about twice msTimeout.
                var addressTask = Task.Run(() => { return new InetSocketAddress(hostAddr, port); });
                addressTask.Wait(msTimeout);

                if (!addressTask.IsCompleted)
                {
                    return false;
                }

                InetSocketAddress inetSocketAddr = addressTask.Result;

                using (var sock = new global::Java.Net.Socket())
                {
                    try
                    {
                        // Any connect failure, whether a timeout, a refused port or an unreachable
                        // host, lands in the catch and gives false. The socket is disposed by the
                        // using block either way.
                        await sock.ConnectAsync(inetSocketAddr, msTimeout);
                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }).ConfigureAwait(false);
        }
        /// <summary>
        /// Blocks the caller until an HTTP connection to the URL succeeds or fails. Only a 200
        /// status counts as online, so redirects or error codes give false. Without a connected
        /// network it returns false without any request.
        /// </summary>
        public static bool IsUrlOnline(string url)
        {
            if (IsNetworkAvailable)
            {
                try
                {
                    var task = Task.Run(() =>
                    {
                        try
                        {
                            var urlConnection = (Java.Net.HttpURLConnection)new Java.Net.URL(url).OpenConnection();

                            //Disable cache to get a better status, especially for status code
                            urlConnection.SetRequestProperty("Cache-Control", "no-cache");
                            urlConnection.SetRequestProperty("Connection", "close");
                            // Bounds only the connect phase to 1.5 s; the wait below has no limit
                            // of its own.
                            urlConnection.ConnectTimeout = 1500;
                            urlConnection.Connect();

                            return urlConnection.ResponseCode == Java.Net.HttpStatus.Ok;
                        }
                        catch (Exception e)
                        {
                            LogManager.LogSilentError(e);
                            return false;
                        }

                    });

                    task.Wait();
                    return task.Result;
                }
                catch (Exception e)
                {
                    LogManager.LogSilentError(e);
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Treats PacketCount as a number of attempts, each a single ping with the 500 ms default
        /// of ConnectionIsAvailable_Internal. For example, PacketCount 3 against a silent host
        /// makes three attempts before giving false. A PacketCount of 0 or less gives false without
        /// pinging.
        /// </summary>
        private static bool IsOnlineByPing(IsOnlineParameter parameters)
        {
            if (string.IsNullOrEmpty(parameters.Host))
            {
                return false;
            }

            for (int i = 0; i < parameters.PacketCount; ++i) //PacketCount represents a number of retry
            {
                if (ConnectionIsAvailable_Internal(parameters) == ConnectionIsAvailable.Online)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A port written into Host takes precedence over parameters.Port: with Host "server:3389"
        /// and Port 22 the scan goes to 3389 on "server". With no usable port in either place it
        /// returns false without connecting.
        /// </summary>
        private static bool IsOnlineByTcpSocket(IsOnlineParameter parameters)
        {
            int port = BusinessHelper.ExtractPort(parameters.Host, -1);

            if (port < 1)
            {
                port = parameters.Port;
            }

            if (port < 1)
            {
                return false;
            }

            string host = BusinessHelper.TrimPort(parameters.Host);
            try
            {
                // Blocks on the async check with a 5000 ms timeout; exceptions while waiting are
                // logged and give false.
                return PingManager.IsPortReachable(host, port, 5000).Result;
            }
            catch (Exception e)
            {
                LogManager.LogDebug(e);
                return false;
            }
        }

        /// <summary>
        /// Global option read by CanCheckIsOnline as the final decision for connection types it
        /// does not exclude.
        /// </summary>
        public static bool CheckForServerAvailability
        {
            get
            {
                return OptionManager.Options.CheckForServerAvailability;
            }
        }

        private static string hostname;

        /// <summary>
        /// The host name is cached once it is non-empty. A lookup failure stores an empty string,
        /// so the next access looks it up again.
        /// </summary>
        public static string HostName
        {
            get
            {
                try
                {
                    if (string.IsNullOrEmpty(hostname))
                    {
                        hostname = Dns.GetHostName();
                    }
                }
                catch (Exception e)
                {
                    LogManager.LogDebug(e);
                    hostname = string.Empty;
                }

                return hostname;
            }
        }

        /// <summary>
        /// Returns the first IPv4 address found for the device host name, or an empty string when
        /// there is none or the lookup fails. Nothing is cached, so each access does a DNS lookup.
        /// </summary>
        public static string LocalIP
        {
            get
            {
                try
                {
                    var hostEntry = Dns.GetHostEntry(PingManager.HostName);

                    foreach (var ip in hostEntry.AddressList)
                    {
                        if (ip.AddressFamily.ToString() == "InterNetwork")
                        {
                            return ip.ToString();
                        }
                    }
                }
                catch (System.Exception e)
                {
                    LogManager.LogDebug(e);
                }

                return string.Empty;
            }
        }

        private static string publicIP;

        /// <summary>
        /// Fetched once over HTTP from PublicIPLookupUrl, then served from publicIP. A failure
        /// stores an empty string, which is not null, so it is returned from then on without
        /// retrying. A null response stream returns empty without caching.
        /// </summary>
        public static string PublicIP
        {
            get
            {
                if (publicIP != null)
                {
                    return publicIP;
                }

                try
                {
                    var httpWebRequest = System.Net.HttpWebRequest.Create(PublicIPLookupUrl);

                    using (var response = httpWebRequest.GetResponse())
                    {
                        var stream = response.GetResponseStream();

                        if (stream == null)
                        {
                            return string.Empty;
                        }

                        using (StreamReader sr = new StreamReader(stream))
                        {
                            var responseFromServer = sr.ReadToEnd();

                            // The address is the text between "Address: " (9 characters, hence the
                            // +9) and the last "</body>". In a response ending in "Address:
                            // X</body>", first lands on X and the substring is X alone.
                            int first = responseFromServer.IndexOf("Address: ") + 9;
                            int last = responseFromServer.LastIndexOf("</body>", StringComparison.Ordinal);

                            publicIP = responseFromServer.Substring(first, last - first);
                        }
                    }
                }
                catch (System.Exception e)
                {
                    LogManager.LogDebug(e);
                    publicIP = string.Empty;
                }

                return publicIP;
            }
        }

        /// <summary>
        /// Result of IsPingReachableStopWatch: the address that was pinged, whether it answered,
        /// and the elapsed milliseconds. All three are set only by the constructor.
        /// </summary>
        public class PingResult
        {
            public PingResult(string hostname, bool success, int milliseconds)
            {
                this.Hostname = hostname;
                this.Milliseconds = milliseconds;
                this.Success = success;
            }

            public string Hostname { get; private set; }
            public int Milliseconds { get; private set; }
            public bool Success { get; private set; }
        }

        /// <summary>
        /// Decides whether a connection should be probed at all. Null connections, listed
        /// non-network types, RDP connections that use a gateway, and connections set to NoPing are
        /// never probed. AzureCloudShell is excluded only when AddOnManager reports an explorer
        /// session. Everything else is left to the global CheckForServerAvailability option.
        /// </summary>
        public static bool CanCheckIsOnline(Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            if (connection.ConnectionType == ConnectionType.Contact)
            {
                return false;
            }

            if (connection.ConnectionType == ConnectionType.RDPConfigured && string.IsNullOrEmpty(connection.RDP.GatewayHostname) == false)
            {
                return false;
            }

            if (connection.ConnectionType == ConnectionType.Custom)
            {
                return false;
            }

            if (connection.ConnectionType == ConnectionType.Terminal)
            {
                return false;
            }

            if (connection.ConnectionType == ConnectionType.Template)
            {
                return false;
            }

            if (connection.PingConnectionMode == PingConnectionMethod.NoPing)
            {
                return false;
            }

            if (connection.ConnectionType == ConnectionType.AzureCloudShell)
            {
                if (AddOnManager.IsAzureExplorerSession(connection))
                {
                    return false;
                }
            }

            if (connection.ConnectionType == ConnectionType.Console)
            {
                return false;                
            }

            if (connection.ConnectionType == ConnectionType.Document)
            {
                return false;
            }

            if (connection.ConnectionType == ConnectionType.Entry)
            {
                return false;
            }

            if (connection.ConnectionType == ConnectionType.Group)
            {
                return false;
            }

            if (connection.ConnectionType == ConnectionType.Note)
            {
                return false;
            }

            if (connection.ConnectionType == ConnectionType.WebBrowser)
            {
                return false;
            }

            if (connection.ConnectionType == ConnectionType.Website)
            {
                return false;
            }

            if (connection.ConnectionType == ConnectionType.Credential)
            {
                return false;
            }

            if (connection.ConnectionType == ConnectionType.Attachment)
            {
                return false;
            }

            if (connection.ConnectionType == ConnectionType.InventoryReport)
            {
                return false;
            }

            if (connection.ConnectionType == ConnectionType.Sync)
            {
                return false;
            }

            return CheckForServerAvailability;
        }

        /// <summary>
        /// Empty input and lookup failures both return an empty array rather than null, so callers
        /// can test with Any(). The error message shows only when showErrorMessage is set.
        /// </summary>
        public static System.Net.IPAddress[] GetHostIPAddresses(string host, bool showErrorMessage)
        {
            if (string.IsNullOrEmpty(host))
            {
                return new System.Net.IPAddress[0];
            }

            try
            {
                return System.Net.Dns.GetHostAddresses(host);
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);

                if (showErrorMessage == true)
                {
                    UIService.ShowErrorMessage(MsgResources.UnableToResolveHostName + host);
                }

                return new System.Net.IPAddress[0];
            }
        }

        /// <summary>
        /// Does a reverse lookup only when host parses as an IP literal; names are returned
        /// unchanged. If the lookup throws, the result is the original input when showErrorMessage
        /// is false, and null after showing the error when it is true.
        /// </summary>
        public static string GetHostName(string host, bool showErrorMessage)
        {
            try
            {
                System.Net.IPAddress ip;
                
                if (System.Net.IPAddress.TryParse(host, out ip) == true)
                {
                    host = System.Net.Dns.GetHostEntry(ip.ToString()).HostName;
                }

                return host;
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);

                if (showErrorMessage == true)
                {
                    UIService.ShowErrorMessage(MsgResources.UnableToResolveHostName + host);
                }
                else
                {
                    return host;
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the cached outcome without probing. None means the connection must not be checked,
        /// and Isnt_Configured covers both types that do not support ping and connections never
        /// checked since the cache was filled.
        /// </summary>
        public static ConnectionIsAvailable GetIsOnlineResult(Connection connection)
        {
            if (connection == null)
            {
                return ConnectionIsAvailable.None;
            }

            if (!PingManager.CanCheckIsOnline(connection))
            {
                return ConnectionIsAvailable.None;
            }

            if (ConnectionTypeManager.SupportPing(connection.ConnectionType, connection.ConnectionSubType) == false)
            {
                return ConnectionIsAvailable.Isnt_Configured;
            }

            var cache = isOnlineCache;

            lock (cache)
            {
                if (isOnlineCache.ContainsKey(connection.ID) == false)
                {
                    return ConnectionIsAvailable.Isnt_Configured;
                }

                ConnectionIsAvailable result = (ConnectionIsAvailable)isOnlineCache[connection.ID];

                return result;
            }
        }

        /// <summary>
        /// Dispatches on the method. Automatic chooses a port scan for a positive Port and a ping
        /// otherwise. NoPing and any other value give false.
        /// </summary>
        public static bool IsOnline(IsOnlineParameter parameters)
        {
            switch (parameters.Method)
            {
                case PingConnectionMethod.Automatic:
                    if (parameters.Port > 0)
                    {
                        return IsOnlineByTcpSocket(parameters);
                    }
                    else
                    {
                        return IsOnlineByPing(parameters);
                    }
                case PingConnectionMethod.Ping:
                    return IsOnlineByPing(parameters);
                case PingConnectionMethod.PortScan:
                    return IsOnlineByTcpSocket(parameters);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Tries each alternate host in order after expanding variables with VariableManager, and
        /// returns the first one that answers, or null when none do. The same parameters object is
        /// reused and its Host overwritten on every attempt.
        /// </summary>
        public static String IsOnlineAlternateHostList(Connection connection, IEnumerable<string> alternateHostList, PingConnectionMethod method)
        {
            IsOnlineParameter parameters = connection.ToIsOnlineParameter();
            parameters.Method = method;

            foreach (string alternateHost in alternateHostList)
            {
                string formattedHost = VariableManager.FormatAddhoc(alternateHost, false, connection);

                String scanningMessage = MsgResources.PingingHostSpace + formattedHost;

                if (parameters.Method == PingConnectionMethod.PortScan)
                {
                    scanningMessage = MsgResources.ScanningPortSpace + formattedHost;
                }

                String matchingHost = null;

                UIService.ShowWaitProgress(scanningMessage, () =>
                {
                    //Waiting to let the busy indicator appear
                    UIService.Sleep(1300);

                    // Cleared before each attempt so that no address left from an earlier host
                    // stays on the shared parameter object.
                    parameters.ResolvedHostIP = null;
                    parameters.Host = formattedHost;

                    if (IsOnline(parameters))
                    {
                        matchingHost = formattedHost;
                    }
                });

                // matchingHost is read once ShowWaitProgress returns, so a match is seen only if
                // the action has already run by then.
                if (string.IsNullOrEmpty(matchingHost) == false)
                {
                    return matchingHost;
                }
            }

            return null;
        }

        /// <summary>
        /// IPAddress.Parse throws on text that is not an address, and the catch turns that, or a
        /// null argument, into false.
        /// </summary>
        public static bool IsValidIP(string fromIp)
        {
            try
            {
                return string.IsNullOrEmpty(IPAddress.Parse(fromIp).ToString()) == false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The port is stripped first, so "host:3389" resolves "host". An IP literal is returned
        /// without DNS; otherwise the first DNS address is used. An empty lookup result makes
        /// First() throw, which the catch turns into null.
        /// </summary>
        public static IPAddress ResolveHostIP(string host)
        {
            host = BusinessHelper.TrimPort(host);

            if (string.IsNullOrEmpty(host))
            {
                return null;
            }

            //maybe we can parse it as it is already a valid IP
            try
            {
                IPAddress ipAdd = IPAddress.Parse(host);

                return ipAdd;
            }
            catch
            {
            }

            // has to actually resolve it then
            try
            {
                var ip = System.Net.Dns.GetHostAddresses(host).First();

                if (ip != null)
                {
                    return ip;
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Picks the broadcast address in a fixed order: the connection's value as an IP literal,
        /// then as a name resolved through DNS, then the global option as a literal, then the
        /// option resolved as a name. If all fail it falls back to the limited broadcast
        /// 255.255.255.255. Each failed name lookup may show its own error message.
        /// </summary>
        public static IPAddress ResolveWakeOnLANBroadcastIPAddress(Connection connection)
        {
            IPAddress broadcastIPAddress = null;

            bool ipAddressValid = IPAddress.TryParse(connection.WakeOnLANBroadcastIPAddress, out broadcastIPAddress);

            if (ipAddressValid == false)
            {
                IPAddress[] x = GetHostIPAddresses(connection.WakeOnLANBroadcastIPAddress, showErrorMessage: true);

                if (x != null && x.Any() == true)
                {
                    ipAddressValid = IPAddress.TryParse(x[0] != null ? x[0].ToString() : string.Empty, out broadcastIPAddress);
                }
            }

            if (ipAddressValid == false)
            {
                ipAddressValid = IPAddress.TryParse(OptionManager.Options.WakeOnLANBroadcastIPAddress, out broadcastIPAddress);
            }

            if (ipAddressValid == false)
            {
                var IPAddresses = GetHostIPAddresses(OptionManager.Options.WakeOnLANBroadcastIPAddress, showErrorMessage: true);

                if (IPAddresses != null && IPAddresses.Any() == true)
                {
                    ipAddressValid = IPAddress.TryParse(IPAddresses[0] != null ? IPAddresses[0].ToString() : string.Empty, out broadcastIPAddress);
                }
            }

            if (ipAddressValid == false)
            {
                broadcastIPAddress = System.Net.IPAddress.Parse("255.255.255.255");
            }

            return broadcastIPAddress;
        }

        /// <summary>
        /// Requires a MAC that MACAddressUtils can convert to bytes; otherwise it shows the
        /// expected format and returns false. The destination port is the connection's own when
        /// positive, else the global option. The result is true once SendMagicPacket returns
        /// without throwing, which does not confirm that the machine woke.
        /// </summary>
        public static bool WakeUp(Connection connection)
        {
            bool result = false;

            if (string.IsNullOrEmpty(connection.MetaInformation.MAC) == true)
            {
                return false;
            }

            string MAC = connection.MetaInformation.MAC;

            byte[] macBytes;

            if (MACAddressUtils.TryConvertToByteArray(MAC, out macBytes) == false)
            {
                UIService.ShowErrorMessage(string.Format(MsgResources.MACAddressMustContain6BytesSeparatedByColonX, MAC));
                return false;
            }

            IPAddress broadcastIPAddress = ResolveWakeOnLANBroadcastIPAddress(connection);

            int magicPackageDestinationPort;

            if (connection.WakeOnLANPort <= 0)
            {
                magicPackageDestinationPort = OptionManager.Options.WakeOnLanPort;
            }
            else
            {
                magicPackageDestinationPort = connection.WakeOnLANPort;
            }

            try
            {
                WakeOnLANManager.SendMagicPacket(new WakeOnLANManager.SendMagicPacketParameters
                {
                    MacAddress = macBytes,
                    BroadcastIPAddress = broadcastIPAddress,
                    Port = magicPackageDestinationPort,
                });

                result = true;
            }
            catch (Exception e)
            {
                LogManager.LogSilentError(e);
                LogManager.LogDebug("Unable to send the Wake-on-LAN packet to " + MAC + ".", DebugLevel.Error, false);
            }

            return result;
        }

        /// <summary>
        /// The port is trimmed so only the host is pinged. An empty host gives Isnt_Configured;
        /// otherwise a ping within the timeout decides between Online and Offline.
        /// </summary>
        private static ConnectionIsAvailable ConnectionIsAvailable_Internal(IsOnlineParameter parameters, int timeout = 500)
        {
            string hostname = BusinessHelper.TrimPort(parameters.Host);

            if (string.IsNullOrEmpty(hostname))
            {
                return ConnectionIsAvailable.Isnt_Configured;
            }
            else if (IsPingReachable(hostname, timeout))
            {
                return ConnectionIsAvailable.Online;
            }

            return ConnectionIsAvailable.Offline;
        }
    }
}
