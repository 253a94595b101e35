using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Describes a kind of session (RDP, SSH, web, ...): what it supports, where its host, port and credentials are
    /// kept in the entry, and how it is opened (<see cref="CreateConnector"/>).
    /// </summary>
    public abstract class ConnectionTypeDescriptor : BaseConnectionTypeDescriptor
    {
        public abstract ConnectionType ConnectionType { get; }

        public override object TypeValue
        {
            get { return ConnectionType; }
        }

        public virtual ConnectionCategory ConnectionCategory
        {
            get { return default(ConnectionCategory); }
        }

        public virtual string DefaultOS
        {
            get { return string.Empty; }
        }

        public virtual ConnectionLogCloseMode SupportLogCloseEmbedded
        {
            get { return default(ConnectionLogCloseMode); }
        }

        public virtual ConnectionLogCloseMode SupportLogCloseExternal
        {
            get { return default(ConnectionLogCloseMode); }
        }

        public virtual IOpenedProcessAction[] OpenedProcessActions
        {
            get { return new IOpenedProcessAction[0]; }
        }

        public virtual ISessionAction[] SessionActions
        {
            get { return new ISessionAction[0]; }
        }

        public virtual bool SupportAfterDisconnectEvent
        {
            get { return false; }
        }

        public virtual bool SupportBatchEdit
        {
            get { return true; }
        }

        public virtual bool SupportConnectionOverrides
        {
            get { return false; }
        }

        public virtual bool SupportConnectionString
        {
            get { return false; }
        }

        public virtual bool SupportConsole
        {
            get { return false; }
        }

        public virtual bool SupportCredentialRepository
        {
            get { return false; }
        }

        public virtual bool SupportCredentials
        {
            get { return true; }
        }

        public virtual bool SupportCustomOpen
        {
            get { return false; }
        }

        public virtual bool SupportDualMonitor
        {
            get { return false; }
        }

        public virtual bool SupportEmbedded
        {
            get { return false; }
        }

        public virtual bool SupportExternal
        {
            get { return false; }
        }

        public virtual bool SupportFullscreen
        {
            get { return false; }
        }

        public virtual bool SupportLogoff
        {
            get { return false; }
        }

        public virtual bool SupportNetworkScan
        {
            get { return false; }
        }

        public virtual bool SupportNoConsole
        {
            get { return false; }
        }

        public virtual bool SupportNoCredentialLogon
        {
            get { return false; }
        }

        public virtual bool SupportOpen
        {
            get { return true; }
        }

        public virtual bool SupportParentHypervisorHost
        {
            get { return false; }
        }

        public virtual bool SupportPing
        {
            get { return true; }
        }

        public virtual bool SupportPreConnect
        {
            get { return false; }
        }

        public virtual bool SupportPrivateKey
        {
            get { return false; }
        }

        public virtual bool SupportReconnectEmbedded
        {
            get { return false; }
        }

        public virtual bool SupportSessionRecording
        {
            get { return false; }
        }

        public bool IsOfType(ConnectionType connectionType, string connectionSubType)
        {
            return IsOfType((object)connectionType, connectionSubType);
        }

        public virtual bool SupportEmbeddedInSubMode(int subMode)
        {
            return SupportEmbedded;
        }

        public virtual bool SupportExternalInSubMode(int subMode)
        {
            return SupportExternal;
        }

        public virtual bool SupportLinkableVPN(Connection connection)
        {
            return true;
        }

        #region Opening

        /// <summary>Creates what opens the entry: the host's session screen, which is handed the entry.</summary>
        public virtual IConnector CreateConnector(Connection connection, OpenConnectionMode mode)
        {
            return new HostConnector();
        }

        public virtual bool CanOpen(Connection connection)
        {
            return connection != null && SupportOpen;
        }

        public virtual bool PrepareCustomOpen(Connection connection)
        {
            return true;
        }

        public virtual Connection TransformBeforeConnect(Connection connection)
        {
            return connection;
        }

        public virtual void AfterConnect(Connection connection)
        {
        }

        public virtual void AfterClose(ConnectionResult connectionResult)
        {
        }

        public virtual BaseConnectionOverride CreateConnectionOverride()
        {
            return new BaseConnectionOverride();
        }

        public virtual string[] GetMissingAddOnID(Connection connection)
        {
            return new string[0];
        }

        public virtual void ApplySubTemplate(Connection connection, string subTemplate)
        {
        }

        public virtual void CultureChanged()
        {
        }

        #endregion

        #region Host and credentials

        public virtual string GetHost(Connection connection)
        {
            return connection == null ? null : connection.Host;
        }

        public virtual void SetHost(Connection connection, string host)
        {
            if (connection != null)
                connection.Host = host;
        }

        public virtual string GetHostFull(Connection connection)
        {
            return connection == null ? null : connection.HostFull;
        }

        public virtual void SetHostFull(Connection connection, string host)
        {
            if (connection != null)
                connection.HostFull = host;
        }

        public virtual string GetHostWithPort(Connection connection)
        {
            return connection == null ? null : connection.HostWithPort;
        }

        public virtual void SetHostWithPort(Connection connection, string host)
        {
            if (connection != null)
                connection.HostWithPort = host;
        }

        public virtual string GetHostExtended(Connection connection)
        {
            return GetHostWithPort(connection);
        }

        public virtual string GetHostUrl(Connection connection)
        {
            return GetHostFull(connection);
        }

        public virtual string GetHostUrlMain(Connection connection)
        {
            return GetHostUrl(connection);
        }

        public virtual void SetHostUrl(Connection connection, string url)
        {
            SetHostFull(connection, url);
        }

        public virtual string GetUrl(Connection connection)
        {
            return null;
        }

        public virtual int GetDefaultPort(Connection connection)
        {
            return 0;
        }

        public virtual int GetHostPort(Connection connection)
        {
            if (connection == null)
                return 0;

            return connection.HostPort > 0 ? connection.HostPort : GetDefaultPort(connection);
        }

        public virtual void SetHostPort(Connection connection, int port)
        {
            if (connection != null)
                connection.HostPort = port;
        }

        public virtual string GetHostDomain(Connection connection)
        {
            return connection == null ? null : connection.HostDomain;
        }

        public virtual void SetHostDomain(Connection connection, string domain)
        {
            if (connection != null)
                connection.HostDomain = domain;
        }

        public virtual string GetHostUserName(Connection connection)
        {
            return connection == null ? null : connection.HostUserName;
        }

        public virtual void SetHostUserName(Connection connection, string userName)
        {
            if (connection != null)
                connection.HostUserName = userName;
        }

        public virtual string GetHostPassword(Connection connection, bool resolving)
        {
            return connection == null ? null : connection.HostPassword;
        }

        public virtual bool SetHostPassword(Connection connection, string password)
        {
            if (connection == null)
                return false;

            connection.HostPassword = password;
            return true;
        }

        public virtual string GetParameter(Connection connection)
        {
            return string.Empty;
        }

        public virtual void PreparePrivateKey(Connection connection)
        {
        }

        #endregion
    }
}
