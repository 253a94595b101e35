namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How to check that a host is online: the host (optionally with ":port"), the port and the method.
    /// </summary>
    public class IsOnlineParameter
    {
        public IsOnlineParameter(string host)
            : this(host, 0)
        {
        }

        public IsOnlineParameter(string host, int port)
        {
            this.Host = host;
            this.Port = port;
            this.PacketCount = 1;
        }

        public string Host { get; set; }

        public PingConnectionMethod Method { get; set; }

        /// <summary>
        /// How many times a ping is tried before the host is taken as offline.
        /// </summary>
        public int PacketCount { get; set; }

        public int Port { get; set; }

        /// <summary>
        /// The address the host was resolved to, once known.
        /// </summary>
        public string ResolvedHostIP { get; set; }
    }
}
