/*
 * Handles per-connection setting overrides by forwarding every call to the static
 * ConnectionOverrideManager, with an OverrideMode argument choosing which kind of override a call
 * works on. The service holds no state itself, so each instance acts on the same manager, and
 * adding, editing, querying and applying overrides may go through different instances.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ConnectionOverrideService : IConnectionOverrideService
    {
        public bool ConnectionLocalOverrideEnabled => ConnectionOverrideManager.ConnectionLocalOverrideEnabled;

        public bool ConnectionUserOverrideEnabled => ConnectionOverrideManager.ConnectionUserOverrideEnabled;

        public string ConnectionUserOverridesSaverString
        {
            // In effect write-only: the getter always returns an empty string and never reads the
            // manager, so reading back does not give the value that was set.
            get => string.Empty;
            set => ConnectionOverrideManager.ConnectionUserOverridesSaverString = value;
        }

        public string ServiceName => nameof(ConnectionOverrideService);

        public void AddConnectionOverride(Connection connection, BaseConnectionOverride connectionOverride, OverrideMode overrideMode)
        {
            ConnectionOverrideManager.AddConnectionOverride(connection, connectionOverride, overrideMode);
        }

        /// <summary>
        /// Credentials are included unless applyCredentials is passed as false.
        /// </summary>
        public void ApplyOverride(Connection connection, OverrideMode mode, bool applyCredentials = true)
        {
            ConnectionOverrideManager.ApplyOverride(connection, mode, applyCredentials);
        }

        public void EditConnectionOverride(Connection currentConnection, OverrideMode overrideMode)
        {
            ConnectionOverrideManager.EditConnectionOverride(currentConnection, overrideMode);
        }

        public BaseConnectionOverride GetConnectionOverride(Connection connection, OverrideMode mode)
        {
            return ConnectionOverrideManager.GetConnectionOverride(connection, mode);
        }

        public ConnectionSettingOverrideMode GetOverrideMode(Connection connection)
        {
            return ConnectionOverrideManager.GetOverrideMode(connection);
        }

        /// <summary>
        /// Both Has checks default to OverrideMode.Local when no mode is given.
        /// </summary>
        public bool HasCredentialsOverride(Connection connection, OverrideMode mode = OverrideMode.Local)
        {
            return ConnectionOverrideManager.HasCredentialsOverride(connection, mode);
        }

        public bool HasOverride(Connection connection, OverrideMode mode = OverrideMode.Local)
        {
            return ConnectionOverrideManager.HasOverride(connection, mode);
        }
    }
}
