using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// A session being tracked by <see cref="OpenedConnectionManager"/>: its result, the VPN opened for it and when it started.
    /// </summary>
    public class ConnectionWatcher
    {
        public ConnectionWatcher(ConnectionResult connectionResult, VpnResult vpnResult)
        {
            ConnectionResult = connectionResult;
            VpnResult = vpnResult;
            StartDate = DateTime.Now;
        }

        public ConnectionResult ConnectionResult { get; private set; }

        public VpnResult VpnResult { get; private set; }

        public DateTime StartDate { get; private set; }
    }
}
