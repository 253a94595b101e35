using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Daldevel.RemoteDesktopManager.Managers;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace Daldevel.RemoteDesktopManager.Business.VPNOpeners
{
    /// <summary>
    /// Opens an SSH tunnel through the SSH entry named by the VPN settings (SSH.NET): a port of this device is
    /// forwarded to the host and port of the entry, which is then opened on that port. When the SSH server cannot be
    /// reached, the VPN is not opened.
    /// </summary>
    public class SSHTunnelVPNOpener : VPNOpener
    {
        private static readonly Dictionary<string, SshClient> tunnels = new Dictionary<string, SshClient>();

        public override VPNApplication Application
        {
            get { return VPNApplication.ExistingSSH; }
        }

        public override bool Close(string name, Connection connection)
        {
            lock (tunnels)
            {
                if (!tunnels.TryGetValue(Key(name, connection), out var client))
                {
                    return false;
                }

                tunnels.Remove(Key(name, connection));
                client.Dispose();
                return true;
            }
        }

        public override VpnResult Open(Connection connection)
        {
            var sshEntry = ConnectionManager.Prepare(ConnectionManager.FindConnection(connection.VPN.ExistingSessionID), true, false, false);
            if (sshEntry == null)
            {
                return null;
            }

            SshClient client = null;
            var port = new ForwardedPortLocal("127.0.0.1", 0, ConnectionTypeManager.GetHost(connection), (uint)ConnectionTypeManager.GetHostPort(connection));
            try
            {
                client = new SshClient(SSHCommandLineSessionToolRunner.CreateConnectionInfo(sshEntry));
                client.Connect();
                client.AddForwardedPort(port);
                port.Start();
            }
            catch (Exception ex) when (ex is SshException || ex is SocketException || ex is InvalidOperationException)
            {
                LogManager.LogDebug(ex);
                client?.Dispose();
                return new VpnResult { Application = Application, Name = connection.VPN.VPNName, Owner = connection, VPNConnection = connection };
            }

            ConnectionTypeManager.SetHost(connection, "127.0.0.1");
            ConnectionTypeManager.SetHostPort(connection, (int)port.BoundPort);
            lock (tunnels)
            {
                tunnels[Key(connection.VPN.VPNName, connection)] = client;
            }

            return new VpnResult { Application = Application, Name = connection.VPN.VPNName, Opened = true, Ready = true, Owner = connection, VPNConnection = connection };
        }

        private static string Key(string name, Connection connection)
        {
            return string.IsNullOrEmpty(name) ? connection.ID.ToString() : name;
        }
    }
}
