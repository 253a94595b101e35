namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// A user name, domain and password, as resolved for an entry.
    /// </summary>
    public class CredentialInfo
    {
        public string Domain { get; set; }

        public string Password { get; set; }

        public string UserName { get; set; }
    }
}
