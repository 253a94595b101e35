/*
 * Exposes connection-type queries and host edits as an instance service by forwarding every call,
 * with its arguments unchanged, to the static ConnectionTypeManager. The class keeps no fields, so
 * any state lives in the manager and is shared by every instance, and no call order is required
 * here. Members marked override fill the BaseConnectionTypeService contract for ConnectionType and
 * ConnectionTypeDescriptor. The remaining members serve IConnectionTypeService. No argument is
 * checked here, so results for null or unknown connections are whatever the manager returns or
 * throws.
 */
using System.Security;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.RDMOProxy;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// The generic arguments fix the type enum and descriptor class the base works with, which is
    /// why Find(ConnectionType, string) below is an override returning ConnectionTypeDescriptor.
    /// </summary>
    public class ConnectionTypeService : BaseConnectionTypeService<ConnectionType, ConnectionTypeDescriptor>, IConnectionTypeService
    {
        /// <summary>
        /// Read through on every access rather than cached, so callers always see the manager's
        /// current array, typed as the interface array the base declares.
        /// </summary>
        public override IConnectionTypeDescriptor[] Descriptors => ConnectionTypeManager.Descriptors;

        /// <summary>
        /// Fixed name for this service and the only member that does not consult the manager.
        /// </summary>
        public override string ServiceName => "ConnectionTypeService";

        /// <summary>
        /// Has no return value, so whatever the manager does with the connection is visible only
        /// through the connection or the manager's own state.
        /// </summary>
        public void AfterConnect(Connection connection)
        {
            ConnectionTypeManager.AfterConnect(connection);
        }

        /// <summary>
        /// Returns the manager's answer unchanged; no extra condition is added here.
        /// </summary>
        public bool CanOpen(Connection connection)
        {
            return ConnectionTypeManager.CanOpen(connection);
        }

        /// <summary>
        /// Like the other members taking a ConnectionType and a subtype string, this needs no
        /// Connection object, so it can be asked before a connection exists.
        /// </summary>
        public BaseConnectionOverride CreateConnectionOverride(ConnectionType connectionType, string connectionSubType)
        {
            return ConnectionTypeManager.CreateConnectionOverride(connectionType, connectionSubType);
        }

        /// <summary>
        /// Find has two forms: this one resolves the descriptor from a connection, while the
        /// override below takes the type and subtype directly.
        /// </summary>
        public ConnectionTypeDescriptor Find(Connection connection)
        {
            return ConnectionTypeManager.Find(connection);
        }

        public override ConnectionTypeDescriptor Find(ConnectionType connectionType, string connectionSubType)
        {
            return ConnectionTypeManager.Find(connectionType, connectionSubType);
        }

        /// <summary>
        /// Classifies a connection into a ConnectionRootType, which is a separate enum from
        /// ConnectionType.
        /// </summary>
        public ConnectionRootType GetConnectionRootType(Connection connection)
        {
            return ConnectionTypeManager.GetConnectionRootType(connection);
        }

        /// <summary>
        /// Looked up by type and subtype, so every connection of the same pair gets the same
        /// default.
        /// </summary>
        public string GetDefaultOS(ConnectionType connectionType, string connectionSubType)
        {
            return ConnectionTypeManager.GetDefaultOS(connectionType, connectionSubType);
        }

        /// <summary>
        /// Takes the whole connection, unlike GetDefaultOS, so the manager may use any of its
        /// fields to choose the port.
        /// </summary>
        public int GetDefaultPort(Connection connection)
        {
            return ConnectionTypeManager.GetDefaultPort(connection);
        }

        /// <summary>
        /// Unlike Find(Connection), this returns the wider BaseConnectionTypeDescriptor type rather
        /// than ConnectionTypeDescriptor.
        /// </summary>
        public BaseConnectionTypeDescriptor GetDescriptor(Connection connection)
        {
            return ConnectionTypeManager.GetDescriptor(connection);
        }

        public override string GetHost(Connection connection)
        {
            return ConnectionTypeManager.GetHost(connection);
        }

        /// <summary>
        /// The resolving flag defaults to true and is passed through as given; GetHostPassword and
        /// GetHostUserName below forward it the same way.
        /// </summary>
        public override string GetHostDomain(Connection connection, bool resolving = true)
        {
            return ConnectionTypeManager.GetHostDomain(connection, resolving);
        }

        public override string GetHostExtended(Connection connection)
        {
            return ConnectionTypeManager.GetHostExtended(connection);
        }

        public override string GetHostFull(Connection connection)
        {
            return ConnectionTypeManager.GetHostFull(connection);
        }

        /// <summary>
        /// Returns the manager's bool unchanged; this wrapper adds no default when the connection
        /// lacks credentials.
        /// </summary>
        public override bool GetHostHasPromptForCredentials(Connection connection)
        {
            return ConnectionTypeManager.GetHostHasPromptForCredentials(connection);
        }

        public override string GetHostPassword(Connection connection, bool resolving = true)
        {
            return ConnectionTypeManager.GetHostPassword(connection,resolving);
        }

        public override int GetHostPort(Connection connection)
        {
            return ConnectionTypeManager.GetHostPort(connection);
        }

        public override string GetHostUserName(Connection connection, bool resolving = true)
        {
            return ConnectionTypeManager.GetHostUserName(connection,resolving);
        }

        /// <summary>
        /// GetHost, GetHostExtended, GetHostFull and GetHostWithPort are separate manager calls;
        /// each returns its own string form of the host.
        /// </summary>
        public override string GetHostWithPort(Connection connection)
        {
            return ConnectionTypeManager.GetHostWithPort(connection);
        }

        public string GetParameterValue(Connection connection)
        {
            return ConnectionTypeManager.GetParameterValue(connection);
        }

        /// <summary>
        /// GetTypeID has two forms: this one reads the type from a connection, and the next takes
        /// the type and subtype directly.
        /// </summary>
        public string GetTypeID(Connection connection)
        {
            return ConnectionTypeManager.GetTypeID(connection);
        }

        public string GetTypeID(ConnectionType connectionType, string connectionSubType)
        {
            return ConnectionTypeManager.GetTypeID(connectionType, connectionSubType);
        }

        public override string GetTypeName(Connection connection)
        {
            return ConnectionTypeManager.GetTypeName(connection);
        }

        /// <summary>
        /// The two IsSupported overloads mirror the two GetTypeID forms, one per connection and one
        /// per type and subtype pair.
        /// </summary>
        public bool IsSupported(Connection connection)
        {
            return ConnectionTypeManager.IsSupported(connection);
        }

        public bool IsSupported(ConnectionType type, string subType)
        {
            return ConnectionTypeManager.IsSupported(type, subType);
        }

        /// <summary>
        /// The setters return nothing, except the SetHostPassword pair, so any change to the
        /// connection happens inside the manager.
        /// </summary>
        public override void SetHost(Connection connection, string host)
        {
            ConnectionTypeManager.SetHost(connection,host);
        }

        public override void SetHostDomain(Connection connection, string domain)
        {
            ConnectionTypeManager.SetHostDomain(connection,domain);
        }

        public override void SetHostFull(Connection connection, string host)
        {
            ConnectionTypeManager.SetHostFull(connection,host);
        }

        /// <summary>
        /// Two SetHostPassword overloads take plain or SecureString passwords, which is why
        /// System.Security is imported; both return the manager's bool unchanged.
        /// </summary>
        public override bool SetHostPassword(Connection connection, string password)
        {
            return ConnectionTypeManager.SetHostPassword(connection, password);
        }

        public override bool SetHostPassword(Connection connection, SecureString password)
        {
            return ConnectionTypeManager.SetHostPassword(connection, password);
        }

        /// <summary>
        /// The port is forwarded without a range check, so any int reaches the manager.
        /// </summary>
        public override void SetHostPort(Connection connection, int port)
        {
            ConnectionTypeManager.SetHostPort(connection,port);
        }

        public override void SetHostUserName(Connection connection, string userName)
        {
            ConnectionTypeManager.SetHostUserName(connection,userName);
        }

        public override void SetHostWithPort(Connection connection, string host)
        {
            ConnectionTypeManager.SetHostWithPort(connection,host);
        }

        /// <summary>
        /// GetHostUrl and GetHostUrlMain are distinct manager calls returning separate strings;
        /// SetHostUrl below writes a URL back through the manager.
        /// </summary>
        public string GetHostUrl(Connection connection)
        {
            return ConnectionTypeManager.GetHostUrl(connection);
        }

        public string GetHostUrlMain(Connection connection)
        {
            return ConnectionTypeManager.GetHostUrlMain(connection);
        }

        public void SetHostUrl(Connection connection, string url)
        {
            ConnectionTypeManager.SetHostUrl(connection, url);
        }

        /// <summary>
        /// The Support members that take a type and subtype answer per type, not per connection, so
        /// they hold for every connection of that pair.
        /// </summary>
        public bool SupportBatchEdit(ConnectionType connectionType, string connectionSubType)
        {
            return ConnectionTypeManager.SupportBatchEdit(connectionType, connectionSubType);
        }

        public bool SupportConnectionString(Connection connection)
        {
            return ConnectionTypeManager.SupportConnectionString(connection);
        }

        public bool SupportConsole(ConnectionType connectionType, string connectionSubType)
        {
            return ConnectionTypeManager.SupportConsole(connectionType, connectionSubType);
        }

        public bool SupportDualMonitor(ConnectionType connectionType, string connectionSubType)
        {
            return ConnectionTypeManager.SupportDualMonitor(connectionType, connectionSubType);
        }

        public bool SupportEmbedded(Connection connection)
        {
            return ConnectionTypeManager.SupportEmbedded(connection);
        }

        /// <summary>
        /// subMode is an int forwarded unchanged, with no range check here; SupportExternal below
        /// takes the same extra argument.
        /// </summary>
        public bool SupportEmbedded(ConnectionType connectionType, string connectionSubType, int subMode)
        {
            return ConnectionTypeManager.SupportEmbedded(connectionType, connectionSubType, subMode);
        }

        public bool SupportExternal(Connection connection)
        {
            return ConnectionTypeManager.SupportExternal(connection);
        }

        public bool SupportExternal(ConnectionType connectionType, string connectionSubType, int subMode)
        {
            return ConnectionTypeManager.SupportExternal(connectionType, connectionSubType, subMode);
        }

        public bool SupportFullScreen(ConnectionType connectionType, string connectionSubType)
        {
            return ConnectionTypeManager.SupportFullScreen(connectionType, connectionSubType);
        }

        /// <summary>
        /// Returns a ConnectionLogCloseMode value rather than a bool, as does
        /// SupportLogCloseExternal below.
        /// </summary>
        public ConnectionLogCloseMode SupportLogCloseEmbedded(ConnectionType connectionType, string connectionSubType)
        {
            return ConnectionTypeManager.SupportLogCloseEmbedded(connectionType, connectionSubType);
        }

        public ConnectionLogCloseMode SupportLogCloseExternal(ConnectionType connectionType, string connectionSubType)
        {
            return ConnectionTypeManager.SupportLogCloseExternal(connectionType, connectionSubType);
        }

        public bool SupportLogOff(ConnectionType connectionType, string connectionSubType)
        {
            return ConnectionTypeManager.SupportLogOff(connectionType, connectionSubType);
        }

        public bool SupportNoConsole(ConnectionType connectionType, string connectionSubType)
        {
            return ConnectionTypeManager.SupportNoConsole(connectionType, connectionSubType);
        }

        /// <summary>
        /// The array overload hands the whole array to the manager in one call, so how an empty or
        /// null array is treated depends on the manager.
        /// </summary>
        public bool SupportNoCredentialLogon(Connection[] connections)
        {
            return ConnectionTypeManager.SupportNoCredentialLogon(connections);
        }

        public bool SupportNoCredentialLogon(ConnectionType connectionType, string connectionSubType)
        {
            return ConnectionTypeManager.SupportNoCredentialLogon(connectionType, connectionSubType);
        }

        public bool SupportOpen(ConnectionType connectionType, string connectionSubType)
        {
            return ConnectionTypeManager.SupportOpen(connectionType, connectionSubType);
        }

        public bool SupportReconnectEmbedded(ConnectionType connectionType, string connectionSubType)
        {
            return ConnectionTypeManager.SupportReconnectEmbedded(connectionType, connectionSubType);
        }

        public bool SupportSessionRecording(ConnectionType connectionType, string connectionSubType)
        {
            return ConnectionTypeManager.SupportSessionRecording(connectionType, connectionSubType);
        }

        public bool SupportUserSettings(ConnectionType connectionType, string connectionSubType)
        {
            return ConnectionTypeManager.SupportUserSettings(connectionType, connectionSubType);
        }
    }
}
