/*
 * Exposes the root connection and its permission flags from the RootConnectionManager type,
 * forwarding each member without local state.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Common;
using Daldevel.RemoteDesktopManager.Business;

using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class RootConnectionService : IRootConnectionService
    {
        public string ServiceName => k.a(11133);

        public bool CanAddInRoot
        {
            get { return RootConnectionManager.CanAddInRoot; }
        }

        public bool CanEditRoot
        {
            get { return RootConnectionManager.CanEditRoot; }
        }

        public bool HasCredentialRoot
        {
            get { return RootConnectionManager.HasCredentialRoot; }
        }

        public bool HasRootConnection
        {
            get { return RootConnectionManager.HasRootConnection; }
        }

        public Connection RootConnection
        {
            get { return RootConnectionManager.RootConnection; }
            // The setter assigns the manager's root connection directly, unlike Save, which hands
            // a connection to the manager's save method.
            set { RootConnectionManager.RootConnection = value; }
        }

        /// <summary>
        /// Clear returns nothing. Read HasRootConnection or RootConnection afterwards to see the
        /// manager's resulting state, since nothing is cached here.
        /// </summary>
        public void Clear()
        {
            RootConnectionManager.Clear();
        }

        public void Save(Connection connection)
        {
            RootConnectionManager.Save(connection);
        }
    }
}
