namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Remote Desktop settings of a <see cref="Connection"/>.
    /// </summary>
    public class RDPConnection
    {
        public RDPType RDPType { get; set; }

        public string HyperVInstanceID { get; set; }

        public string UserName { get; set; }

        public string Domain { get; set; }

        public bool UseDefaultCredentials { get; set; }

        public bool NetworkLevelAuthentication { get; set; }

        public string LoadBalanceInfo { get; set; }

        public bool UseRedirectionServerName { get; set; }

        public string WorkspaceId { get; set; }

        public string Winposstr { get; set; }

        public bool SpanMultipleScreen { get; set; }

        public RDPVideoPlaybackMode VideoPlaybackMode { get; set; }

        #region Gateway

        public string GatewayHostname { get; set; }

        public string GatewayUserName { get; set; }

        public string GatewayDomain { get; set; }

        public string GatewayPassword { get; set; }

        public string GatewayCredentialConnectionID { get; set; }

        public string GatewayPersonalConnectionID { get; set; }

        public string GatewayPrivateVaultSearchString { get; set; }

        public RDPGatewayCredentialsSource GatewayCredentialsSource { get; set; }

        public RDPGatewayProfileUsageMethod GatewayProfileUsageMethod { get; set; }

        public RDPGatewayUsageMethod GatewayUsageMethod { get; set; }

        public bool PingForGateway { get; set; }

        #endregion

        #region Redirection

        public bool EnableClipboard { get; set; } = true;

        public bool RedirectDirectX { get; set; }

        public bool RedirectDevicesAll { get; set; }

        public bool RedirectDevicesClipboard { get; set; }

        public bool RedirectDevicesDisks { get; set; }

        public bool RedirectDevicesDrives { get; set; }

        public bool RedirectDevicesPrinters { get; set; }

        public bool RedirectDevicesSerialPorts { get; set; }

        public bool RedirectDevicesVideoCapture { get; set; }

        #endregion
    }
}
