namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The entry uses no credentials: nothing is asked.
    /// </summary>
    public class CredentialNoneResolver : CredentialResolver
    {
        public CredentialNoneResolver(CredentialsConnection credentials)
            : base(credentials)
        {
        }

        public override bool HasPromptForCredentials(Connection connection)
        {
            return false;
        }
    }
}
