/*
 * Adapts the static DataEntryConnectionTypeManager to the connection-type service contract for
 * data entries by forwarding each call to it. The host getters override the base contract. The
 * Touch methods and SuppliedLoginCredentials return nothing and pass the connection, plus any
 * prompt or description, to the manager. No state is held here, so members can be called in any
 * order.
 */
using System.Security;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class DataEntryConnectionTypeService : BaseConnectionTypeService<DataEntryConnectionType, DataEntryConnectionTypeDescriptor>, IDataEntryConnectionTypeService
    {
        public override IConnectionTypeDescriptor[] Descriptors => DataEntryConnectionTypeManager.Descriptors;

        public override string ServiceName => "DataEntryConnectionTypeService";

        /// <summary>
        /// Override required by the generic base, returning the data-entry descriptor type for a
        /// type and subtype pair.
        /// </summary>
        public override DataEntryConnectionTypeDescriptor Find(DataEntryConnectionType connectionType, string connectionSubType)
        {
            return DataEntryConnectionTypeManager.Find(connectionType, connectionSubType);
        }

        /// <summary>
        /// Maps one display mode to another through the manager; it takes no connection.
        /// </summary>
        public ConnectionDisplayMode GetDataEntryDisplayMode(ConnectionDisplayMode displayMode)
        {
            return DataEntryConnectionTypeManager.GetDataEntryDisplayMode(displayMode);
        }

        /// <summary>
        /// Returns the manager's array as is; whether it can be empty or null depends on the
        /// manager.
        /// </summary>
        public ConnectionCustomAction[] GetEnabledClipboardCustomAction(Connection connection)
        {
            return DataEntryConnectionTypeManager.GetEnabledClipboardCustomAction(connection);
        }

        public override string GetHost(Connection connection)
        {
            return DataEntryConnectionTypeManager.GetHost(connection);
        }

        /// <summary>
        /// The resolving flag is accepted to match the base signature but is not passed on, so both
        /// values give the same result. The same holds for GetHostPassword and GetHostUserName
        /// below.
        /// </summary>
        public override string GetHostDomain(Connection connection, bool resolving = true)
        {
            return DataEntryConnectionTypeManager.GetHostDomain(connection);
        }

        public override string GetHostPassword(Connection connection, bool resolving = true)
        {
            return DataEntryConnectionTypeManager.GetHostPassword(connection);
        }

        public override int GetHostPort(Connection connection)
        {
            return DataEntryConnectionTypeManager.GetHostPort(connection);
        }

        public override string GetHostUserName(Connection connection, bool resolving = true)
        {
            return DataEntryConnectionTypeManager.GetHostUserName(connection);
        }

        public override string GetHostWithPort(Connection connection)
        {
            return DataEntryConnectionTypeManager.GetHostWithPort(connection);
        }

        public string GetTypeID(DataEntryConnectionType connectionType, string connectionSubType)
        {
            return DataEntryConnectionTypeManager.GetTypeID(connectionType, connectionSubType);
        }

        public void SuppliedLoginCredentials(Connection connection, string prompt)
        {
            DataEntryConnectionTypeManager.SuppliedLoginCredentials(connection, prompt);
        }

        /// <summary>
        /// TouchCopyConnectionString, TouchExecuteTypingMacro and TouchLoginCredentials take an
        /// OpenSessionComment, while SuppliedLoginCredentials takes its prompt as a plain string.
        /// </summary>
        public void TouchCopyConnectionString(Connection connection, OpenSessionComment prompt)
        {
            DataEntryConnectionTypeManager.TouchCopyConnectionString(connection, prompt);
        }

        /// <summary>
        /// Identifies the custom data by its label string rather than by a prompt.
        /// </summary>
        public void TouchCopyCustomData(Connection connection, string customDataLabel)
        {
            DataEntryConnectionTypeManager.TouchCopyCustomData(connection, customDataLabel);
        }

        /// <summary>
        /// The copy methods for domain, password and user name also pass a description string along
        /// with the prompt.
        /// </summary>
        public void TouchCopyDomain(Connection connection, OpenSessionComment prompt, string description)
        {
            DataEntryConnectionTypeManager.TouchCopyDomain(connection, prompt, description);
        }

        public void TouchCopyPassword(Connection connection, OpenSessionComment prompt, string description)
        {
            DataEntryConnectionTypeManager.TouchCopyPassword(connection, prompt, description);
        }

        public void TouchCopyUserName(Connection connection, OpenSessionComment prompt, string description)
        {
            DataEntryConnectionTypeManager.TouchCopyUserName(connection, prompt, description);
        }

        /// <summary>
        /// Takes two Connection objects, the credential first and then the connection, plus a
        /// CredentialRepositoryDestination value, all forwarded in that order.
        /// </summary>
        public void TouchCredentialUsed(Connection credential, Connection connection, CredentialRepositoryDestination destination)
        {
            DataEntryConnectionTypeManager.TouchCredentialUsed(credential, connection, destination);
        }

        public void TouchExecuteTypingMacro(Connection connection, OpenSessionComment prompt)
        {
            DataEntryConnectionTypeManager.TouchExecuteTypingMacro(connection, prompt);
        }

        public void TouchLoginCredentials(Connection connection, OpenSessionComment prompt)
        {
            DataEntryConnectionTypeManager.TouchLoginCredentials(connection, prompt);
        }

        /// <summary>
        /// Supplies null for the manager's second parameter, since this method has no prompt
        /// argument to forward.
        /// </summary>
        public void TouchViewPassword(Connection connection)
        {
            DataEntryConnectionTypeManager.TouchViewPassword(connection, null);
        }
    }
}
