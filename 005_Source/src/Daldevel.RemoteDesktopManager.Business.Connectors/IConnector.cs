using Daldevel.RemoteDesktopManager.Business.Connectors.Results;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    /// <summary>
    /// Opens an entry as a session (created by <see cref="ConnectionTypeDescriptor.CreateConnector"/>).
    /// </summary>
    public interface IConnector
    {
        void ApplyOpenConnectionMode(Connection connection, OpenConnectionMode mode);

        ConnectionResult Connect(Connection connection, OpenConnectionMode mode, IForm undockedWindow);
    }
}
