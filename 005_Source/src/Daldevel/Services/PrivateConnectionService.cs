/*
 * Exposes the private connection store through IPrivateConnectionService by forwarding every
 * property read and method call to the PrivateConnectionManager type, with no fields or logic of
 * its own. Calls go through the type name, so all instances of this class see the same manager
 * state. Connection arrays come back exactly as the manager returns them. This class caches
 * nothing, so a property read after Refresh or SaveConnectionContent shows whatever the manager
 * holds at that moment.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Common;
using Daldevel.RemoteDesktopManager.Business;

using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Services.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class PrivateConnectionService : IPrivateConnectionService
    {
        /// <summary>
        /// Expression-bodied, so the name is computed on every read rather than stored in the
        /// instance.
        /// </summary>
        public string ServiceName => k.a(10297);

        public Connection[] Connections
        {
            get { return PrivateConnectionManager.Connections; }
        }

        public Connection[] ConnectionsCache
        {
            get { return PrivateConnectionManager.ConnectionsCache; }
        }

        public Connection[] ConnectionWithSubConnections
        {
            get { return PrivateConnectionManager.ConnectionWithSubConnections; }
        }

        public Connection[] CredentialsAndCredentialDataEntries
        {
            get { return PrivateConnectionManager.CredentialsAndCredentialDataEntries; }
        }

        public int EntryCount
        {
            get { return PrivateConnectionManager.EntryCount; }
        }

        public bool IsCurrent
        {
            get { return PrivateConnectionManager.IsCurrent; }
        }

        public bool IsReadOnly
        {
            get { return PrivateConnectionManager.IsReadOnly; }
        }

        public bool IsReady
        {
            get { return PrivateConnectionManager.IsReady; }
        }

        public bool IsSupported
        {
            get { return PrivateConnectionManager.IsSupported; }
        }

        public Connection[] ConnectionsNoMultiGroup()
        {
            return PrivateConnectionManager.ConnectionsNoMultiGroup();
        }

        public Connection FindConnection(string connectionId)
        {
            return PrivateConnectionManager.FindConnection(connectionId);
        }

        /// <summary>
        /// allowNull defaults to true here and is passed on unchanged, so callers that omit it get
        /// the manager's behaviour for true.
        /// </summary>
        public Connection FindConnectionGroup(string groupName, bool allowNull = true)
        {
            return PrivateConnectionManager.FindConnectionGroup(groupName, allowNull);
        }

        public Connection[] FindConnectionGroups(string groupName)
        {
            return PrivateConnectionManager.FindConnectionGroups(groupName);
        }

        /// <summary>
        /// checkGlobalAvailability has no default and is forwarded as given; the result is an ID
        /// string, not a Connection.
        /// </summary>
        public string FindConnectionIDByName(string name, bool checkGlobalAvailability)
        {
            return PrivateConnectionManager.FindConnectionIDByName(name, checkGlobalAvailability);
        }

        public Connection[] FindConnectionsInGroup(string groupName)
        {
            return PrivateConnectionManager.FindConnectionsInGroup(groupName);
        }

        public string GetPrivateConnectionCacheID()
        {
            return PrivateConnectionManager.GetPrivateConnectionCacheID();
        }

        public bool IsPrivateConnection(Connection connection)
        {
            return PrivateConnectionManager.IsPrivateConnection(connection);
        }

        public void Refresh()
        {
            PrivateConnectionManager.Refresh();
        }

        /// <summary>
        /// Hands the raw content string to the manager; nothing in this class validates or parses
        /// it first.
        /// </summary>
        public void SaveConnectionContent(string content)
        {
            PrivateConnectionManager.SaveConnectionContent(content);
        }
    }
}
