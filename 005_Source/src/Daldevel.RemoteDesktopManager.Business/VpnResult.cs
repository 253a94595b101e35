namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A VPN opened for an entry: which VPN, by what application, and its state.
    /// </summary>
    public class VpnResult
    {
        public VPNApplication Application { get; set; }

        public string ApplicationSubType { get; set; }

        /// <summary>
        /// The local port the VPN was bound to, when it uses a dynamic one.
        /// </summary>
        public int DynamicPort { get; set; }

        public DefaultBoolean ForceLocalhost { get; set; }

        /// <summary>
        /// The name the VPN was opened under (used to close it).
        /// </summary>
        public string Name { get; set; }

        public bool Opened { get; set; }

        /// <summary>
        /// The entry the VPN was opened for.
        /// </summary>
        public Connection Owner { get; set; }

        /// <summary>
        /// True once the VPN can carry traffic.
        /// </summary>
        public bool Ready { get; set; }

        /// <summary>
        /// The entry that holds the VPN settings.
        /// </summary>
        public Connection VPNConnection { get; set; }
    }
}
