using Daldevel.RemoteDesktopManager.Business.Connectors;

namespace Daldevel.RemoteDesktopManager.Business.VPNOpeners
{
    /// <summary>
    /// Opens and closes a VPN of a VPN client application of the device: the entry is handed to the host's VPN
    /// activity, which drives that application, as <see cref="HostConnector"/> hands a session.
    /// </summary>
    public class HostVPNOpener : VPNOpener
    {
        /// <summary>The host's activity that opens and closes the VPNs.</summary>
        public const string VPNActivity = "Daldevel.RemoteDesktopManager.VPNActivity";

        private readonly VPNApplication application;

        public HostVPNOpener(VPNApplication application)
        {
            this.application = application;
        }

        public override VPNApplication Application
        {
            get { return application; }
        }

        public override bool Close(string name, Connection connection)
        {
            HostConnector.StartActivity(VPNActivity, connection, "Close");
            return true;
        }

        public override VpnResult Open(Connection connection)
        {
            HostConnector.StartActivity(VPNActivity, connection, "Open");
            return new VpnResult { Application = application, Name = connection.VPN.VPNName, Opened = true, Ready = true, Owner = connection, VPNConnection = connection };
        }
    }
}
