using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Credentials inherited from the closest folder that names a credential entry.
    /// </summary>
    public class CredentialInheritedResolver : CredentialResolver
    {
        public CredentialInheritedResolver(CredentialsConnection credentials)
            : base(credentials)
        {
        }

        public override bool HasPromptForCredentials(Connection connection)
        {
            var credential = CredentialTypeManager.GetInheritedCredentialConnection(connection);
            return credential != null && ConnectionTypeManager.GetHostHasPromptForCredentials(credential);
        }
    }
}
