namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Gives the user name, domain and password of a credential entry; the base resolver reads the ones kept in the
    /// entry. Resolvers of the other kinds of credentials derive from it.
    /// </summary>
    public class CredentialResolver
    {
        public CredentialResolver(CredentialsConnection credentials)
        {
            Credentials = credentials;
        }

        public CredentialsConnection Credentials { get; private set; }

        public virtual string Domain
        {
            get { return Credentials?.Domain; }
        }

        public virtual string Password
        {
            get { return Credentials?.Password; }
        }

        public virtual string UserName
        {
            get { return Credentials?.UserName; }
        }

        /// <summary>
        /// Whether the user is asked for the credentials (or the password) when the entry opens.
        /// </summary>
        public virtual bool HasPromptForCredentials(Connection connection)
        {
            return Credentials != null && (Credentials.PromptForCredential || Credentials.PromptForPassword);
        }
    }
}
