using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A sub-connection uses the credentials of its parent entry; without a parent, those its folders give it.
    /// </summary>
    public class CredentialParentResolver : CredentialResolver
    {
        public CredentialParentResolver(CredentialsConnection credentials)
            : base(credentials)
        {
        }

        public override bool HasPromptForCredentials(Connection connection)
        {
            if (connection != null && connection.Parent != null)
            {
                return ConnectionTypeManager.GetHostHasPromptForCredentials(connection.Parent);
            }

            var credential = CredentialTypeManager.GetInheritedCredentialConnection(connection);
            return credential != null && ConnectionTypeManager.GetHostHasPromptForCredentials(credential);
        }
    }
}
