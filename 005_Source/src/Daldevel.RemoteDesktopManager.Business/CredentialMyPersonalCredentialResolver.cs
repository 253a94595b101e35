using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The user's own default credentials ("My personal credentials"), kept in a credential template of the user.
    /// </summary>
    public class CredentialMyPersonalCredentialResolver : CredentialResolver
    {
        private CredentialResolver resolved;

        public CredentialMyPersonalCredentialResolver(CredentialsConnection credentials)
            : base(credentials)
        {
        }

        public override string Domain => resolved != null ? resolved.Domain : base.Domain;

        public override string Password => resolved != null ? resolved.Password : base.Password;

        public override string UserName => resolved != null ? resolved.UserName : base.UserName;

        /// <summary>Resolves the personal credentials given, for the destination they are used for.</summary>
        public void Execute(CredentialsConnection credentials, Connection connection, CredentialRepositoryDestination destination)
        {
            resolved = CredentialTypeManager.GetResolver(credentials);
        }

        /// <summary>The user is asked when no personal credentials are saved or when they ask for it.</summary>
        public override bool HasPromptForCredentials(Connection connection)
        {
            var personal = TemplateManager.CreateMyPersonalCredentials(true);
            var resolver = personal == null ? null : CredentialTypeManager.GetResolver(personal.Credentials);
            return resolver == null || string.IsNullOrEmpty(resolver.UserName) || resolver.HasPromptForCredentials(personal);
        }
    }
}
