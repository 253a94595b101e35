using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Credentials taken from an entry of the user's private vault (<see cref="Connection.PersonalConnectionID"/>).
    /// </summary>
    public class CredentialPersonalCredentialResolver : CredentialResolver
    {
        public CredentialPersonalCredentialResolver(CredentialsConnection credentials)
            : base(credentials)
        {
        }

        public override bool HasPromptForCredentials(Connection connection)
        {
            var personal = connection == null ? null : PrivateConnectionManager.FindConnection(connection.PersonalConnectionID);
            return personal == null || ConnectionTypeManager.GetHostHasPromptForCredentials(personal);
        }
    }
}
