namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The VPN settings of a <see cref="Connection"/>: the VPN opened before the session.
    /// </summary>
    public class VPNConnection
    {
        public bool Enabled { get; set; }

        public VPNMode Mode { get; set; }

        public VPNApplication Application { get; set; }

        public string ApplicationSubType { get; set; }

        public string VPNName { get; set; }

        public string VPNGroupName { get; set; }

        public string VPNCredentialConnectionID { get; set; }

        public string PrivateVaultSearchString { get; set; }

        public string ExistingSessionID { get; set; }

        public int ExistingSessionWaitTime { get; set; }

        public string ExistingGatewayID { get; set; }

        public VPNConnectionWaitType VPNConnectionWaitType { get; set; }

        public bool AutoClose { get; set; }

        public VPNConnectionCloseMode CloseMode { get; set; }

        public int CloseConnectionAfterTime { get; set; }

        public bool GoOfflineOnConnect { get; set; }

        public bool GoOnlineOnDisconnect { get; set; }

        public string DetectNetworkAdapterName { get; set; }

        public bool UseAdapterToDetectOpened { get; set; }

        public bool UseDynamicPort { get; set; }

        public DefaultBoolean ForceLocalhostWithDynamicPort { get; set; }

        public string PingCustomHost { get; set; }

        public int PingCustomPort { get; set; }

        public PhonebookTypeList PhoneBookType { get; set; }

        public string Phonebook { get; set; }

        public VPNConnection Clone()
        {
            return (VPNConnection)MemberwiseClone();
        }
    }
}
