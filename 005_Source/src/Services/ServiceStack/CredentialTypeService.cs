/*
 * Exposes credential-type operations as a service by forwarding every call, unchanged, to the
 * static CredentialTypeManager. The class keeps no state, so results, side effects and exceptions
 * are those of the manager. Both implemented interfaces see the same descriptor array.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Both interfaces declare a Descriptors property with a different type, so the typed versions
    /// below are explicit implementations and the public property keeps the general type.
    /// </summary>
    public class CredentialTypeService : ICredentialTypeService, IBaseConnectionTypeService<CredentialResolverConnectionType, CredentialResolverConnectionTypeDescriptor>
    {
        /// <summary>
        /// Reads the manager's array on each access, so later changes there are seen at once.
        /// </summary>
        public IConnectionTypeDescriptor[] Descriptors
        {
            get
            {
                return CredentialTypeManager.Descriptors;
            }
        }

        public string ServiceName => "CredentialTypeServices";
        /// <summary>
        /// An array cast succeeds only when the manager's array was created with
        /// CredentialResolverConnectionTypeDescriptor or a derived element type; otherwise it
        /// throws InvalidCastException on each access. It is a reference conversion, so callers
        /// share the manager's array rather than a copy.
        /// </summary>
        CredentialResolverConnectionTypeDescriptor[] IBaseConnectionTypeService<CredentialResolverConnectionType, CredentialResolverConnectionTypeDescriptor>.Descriptors => (CredentialResolverConnectionTypeDescriptor[])Descriptors;

        /// <summary>
        /// Same cast as above, so both interfaces hand out the one array.
        /// </summary>
        CredentialResolverConnectionTypeDescriptor[] ICredentialTypeService.Descriptors => (CredentialResolverConnectionTypeDescriptor[])Descriptors;

        #region ICredentialTypeService Members

        public void ApplyCredentialEntry(Connection credential, Connection currentConnection)
        {
            CredentialTypeManager.ApplyCredentialEntry(credential, currentConnection);
        }

        public CredentialDynamicParameterBrowseResult BrowseDynamicValue(Connection connection, Connection credential, string credentialDynamicValue, string credentialDynamicDescription)
        {
            return CredentialTypeManager.BrowseDynamicValue(connection, credential, credentialDynamicValue, credentialDynamicDescription);
        }

        public CredentialResolverConnectionTypeDescriptor Find(Connection connection)
        {
            return CredentialTypeManager.Find(connection);
        }

        public CredentialResolverConnectionTypeDescriptor Find(CredentialResolverConnectionType connectionType, string connectionSubType)
        {
            return CredentialTypeManager.Find(connectionType, connectionSubType);
        }

        /// <summary>
        /// This default applies only when a caller uses the class directly; through an interface,
        /// C# takes the optional value declared on that interface, the static type at the call
        /// site.
        /// </summary>
        public global::RemoteDesktopManager.AddOn.CredentialInfo GetCredentialResolved(Connection connection, string credentialConnectionID, CredentialRepositoryDestination destination, CredentialResolveMode credentialResolveMode = CredentialResolveMode.UseForcePasswordIfNeeded)
        {
            return CredentialTypeManager.GetCredentialResolved(connection, credentialConnectionID, destination, credentialResolveMode);
        }

        public Connection GetInheritedCredentialConnection(Connection childConnection)
        {
            return CredentialTypeManager.GetInheritedCredentialConnection(childConnection);
        }

        public string GetTypeID(CredentialResolverConnectionType connectionType, string connectionSubType)
        {
            return CredentialTypeManager.GetTypeID(connectionType, connectionSubType);
        }

        /// <summary>
        /// Both optional values follow the same call-site rule as in GetCredentialResolved.
        /// </summary>
        public void PrepareCredentials(Connection connection, string credentialConnectionID, CredentialRepositoryDestination destination, string privateVaultSearchString = null, CredentialResolveMode credentialResolveMode = CredentialResolveMode.UseForcePasswordIfNeeded)
        {
            CredentialTypeManager.PrepareCredentials(connection, credentialConnectionID, destination, privateVaultSearchString, credentialResolveMode);
        }

        public void PrepareCredentialsDomainOnly(Connection connection, string credentialConnectionID, CredentialRepositoryDestination destination)
        {
            CredentialTypeManager.PrepareCredentialsDomainOnly(connection, credentialConnectionID, destination);
        }

        public CredentialResolver ResolveCredentials(Connection connectionCredential, Connection owner, CredentialRepositoryDestination destination, CredentialResolveMode credentialResolveMode = CredentialResolveMode.UseForcePasswordIfNeeded)
        {
            return CredentialTypeManager.ResolveCredentials(connectionCredential, owner, destination, credentialResolveMode);
        }

	    public bool SupportCredentialDynamicValue(string credentialConnectionId, bool isPrivateVault = false)
	    {
		    return CredentialTypeManager.SupportCredentialDynamicValue(credentialConnectionId, isPrivateVault);
	    }

	    #endregion
	}
}
