namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A Password Manager Pro API token and the account and workstation it was made for.
    /// </summary>
    public class PMProToken
    {
        public string Token { get; set; }

        public string UserName { get; set; }

        public string Workstation { get; set; }
    }
}
