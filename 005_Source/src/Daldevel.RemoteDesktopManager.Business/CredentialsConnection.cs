namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a credential entry (<see cref="ConnectionType.Credential"/>): where the user name and password come from.
    /// </summary>
    public class CredentialsConnection
    {
        public CredentialResolverConnectionType CredentialType { get; set; }

        public string ConnectionSubType { get; set; }

        public string UserName { get; set; }

        public string Domain { get; set; }

        public string Password { get; set; }

        public bool PromptForPassword { get; set; }

        public bool PromptForCredential { get; set; }

        public PasswordListItem[] PasswordList { get; set; }

        #region LastPass

        public string LastPassName { get; set; }

        public string LastPassAccountName { get; set; }

        public string LastPassPassword { get; set; }

        public bool LastPassAlwaysPromptForPassword { get; set; }

        public bool LastPassForceResetPasswordOnAlwaysAsk { get; set; }

        public bool LastPassTrustThisDevice { get; set; }

        #endregion

        #region 1Password

        public string OnePasswordName { get; set; }

        public string OnePasswordDatabase { get; set; }

        public string OnePasswordDatabasePassword { get; set; }

        public bool OnePasswordAlwaysPromptForPassword { get; set; }

        #endregion

        #region PasswordBox

        public string PasswordBoxName { get; set; }

        public string PasswordBoxAccountName { get; set; }

        public string PasswordBoxPassword { get; set; }

        public bool PasswordBoxAlwaysPromptForPassword { get; set; }

        #endregion

        #region Password Manager Pro

        public string PMProWebUrl { get; set; }

        public int PMProPort { get; set; }

        public string PMProAuthToken { get; set; }

        public string PMProAccountID { get; set; }

        public string PMProResourceID { get; set; }

        #endregion
    }
}
